/*
 * Result kinds for orientation tests: CW, CCW or Collinear, CW being zero.
 */
namespace Poly2Tri
{
    public enum Orientation
    {
        CW, CCW, Collinear
    }
}
