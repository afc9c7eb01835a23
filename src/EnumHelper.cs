/*
 * Maps each body-part enum value to a display label, spelling out side suffixes: for example,
 * ThighR becomes "Thigh Right" and ForeArmL becomes "Fore Arm Left".
 */
using System;

public class EnumHelper
{
    public static string RagdollPartEnumToStrName(BodyPartTypeEnum partTypeEnum)
    {
        switch (partTypeEnum)
        {
            // Undefined gets its own label, so an unset part still yields a string instead of
            // reaching the exception below.
            case BodyPartTypeEnum.Undefined:
                return "Undefined";
            case BodyPartTypeEnum.Head:
                return "Head";
            case BodyPartTypeEnum.Spine:
                return "Spine";
            case BodyPartTypeEnum.Pelvis:
                return "Pelvis";
            case BodyPartTypeEnum.ThighR:
                return "Thigh Right";
            case BodyPartTypeEnum.CalfR:
                return "Calf Right";
            case BodyPartTypeEnum.FootR:
                return "Foot Right";
            case BodyPartTypeEnum.ThighL:
                return "Thigh Left";
            case BodyPartTypeEnum.CalfL:
                return "Calf Left";
            case BodyPartTypeEnum.FootL:
                return "Foot Left";
            case BodyPartTypeEnum.UpperArmR:
                return "Upper Arm Right";
            case BodyPartTypeEnum.ForeArmR:
                return "Fore Arm Right";
            case BodyPartTypeEnum.HandR:
                return "Hand Right";
            case BodyPartTypeEnum.UpperArmL:
                return "Upper Arm Left";
            case BodyPartTypeEnum.ForeArmL:
                return "Fore Arm Left";
            case BodyPartTypeEnum.HandL:
                return "Hand Left";
            // Any value that has no case here throws ArgumentOutOfRangeException instead of
            // returning a label. A member added to BodyPartTypeEnum therefore needs a matching
            // case before it can be shown.
            default:
                throw new ArgumentOutOfRangeException("partTypeEnum", partTypeEnum, null);
        }
    }
}
