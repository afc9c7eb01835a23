/// <summary>
/// Chooses whether timing follows scaled or unscaled time; Scaled is the default.
/// </summary>
public enum TimeScaleEnum
{
    Scaled,
    Unscaled
}
