// Stand-in for the on-screen joystick asset (not the asset itself): a named stick whose position the
// device sets, read by name.
using System.Linq;
using UnityEngine;

public class UltimateJoystick : MonoBehaviour
{
    public string joystickName;

    /// <summary>Where the stick is pushed, each axis from -1 to 1; set by the device.</summary>
    public Vector2 position;

    /// <summary>The position of the active joystick with this name, or zero when there is none.</summary>
    public static Vector2 GetPosition(string joystickName)
    {
        var joystick = FindObjectsOfType<UltimateJoystick>().FirstOrDefault(x => x.joystickName == joystickName);
        return joystick != null ? joystick.position : Vector2.zero;
    }
}
