/// <summary>
/// Lists seven anchor coordinate modes, with Default as the zero value.
/// </summary>
public enum AnchorsCoordinateSystem
{
    Default,
    AsChildOfCanvas,
    ScreenSpacePixels,
    AsRect,
    OutsideContainer,
    OutsideCanvas,
    InsideCanvas
}
