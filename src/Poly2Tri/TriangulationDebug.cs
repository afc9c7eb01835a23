/*
 * Declares one algorithm choice, DTSweep, and three triangulation modes, Unconstrained first.
 */
namespace Poly2Tri
{
    public enum TriangulationAlgorithm
    {
        DTSweep
    }

    public enum TriangulationMode
    {
        Unconstrained, 
        Constrained,
        Polygon,
    }
}
