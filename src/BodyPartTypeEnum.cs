/// <summary>
/// Names fifteen body parts after Undefined, which holds the zero value.
/// </summary>
public enum BodyPartTypeEnum
{
    Undefined,
    Head,
    Spine,
    Pelvis,
    ThighR,
    CalfR,
    FootR,
    ThighL,
    CalfL,
    FootL,
    UpperArmR,
    ForeArmR,
    HandR,
    UpperArmL,
    ForeArmL,
    HandL
}
