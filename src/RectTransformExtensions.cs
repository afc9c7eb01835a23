using System;
using UnityEngine;

public static class RectTransformExtensions
{
    /// <summary>
    /// Places the element at a point given in the named coordinate system. ScreenSpacePixels counts
    /// pixels from the bottom left of the screen, or from the bottom right when rightToLeft is set.
    /// </summary>
    public static void SetPosition(this RectTransform transform, Vector2 position, CoordinateSystem coordinateSystem, bool rightToLeft)
    {
        switch (coordinateSystem)
        {
            case CoordinateSystem.ScreenSpacePixels:
                var x = rightToLeft ? Screen.width - position.x : position.x;
                transform.position = new Vector3(x, position.y, transform.position.z);
                break;
            default:
                throw new ArgumentOutOfRangeException("coordinateSystem", coordinateSystem, null);
        }
    }
}
