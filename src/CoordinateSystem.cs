/// <summary>
/// Lists five coordinate modes; two are paired with a matching Normalized variant.
/// </summary>
public enum CoordinateSystem
{
    IgnoreAnchorsAndPivot,
    IgnoreAnchorsAndPivotNormalized,
    AsChildOfCanvas,
    AsChildOfCanvasNormalized,
    ScreenSpacePixels,
}
