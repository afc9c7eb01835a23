/// <summary>
/// Four easing choices, from Linear as zero through EaseInOut last.
/// </summary>
public enum MoverDetailsEasingType
{
    Linear,
    EaseIn,
    EaseOut,
    EaseInOut
}
