/*
 * Each LateUpdate, places the camera behind and above the player. It faces the machine's look
 * direction using the player's up axis, then pitches by the vertical mouse input gathered so far.
 */
using UnityEngine;

public class MoodiePlayerCamera : MonoBehaviour
{
    public GameObject PlayerTarget;
    public float Distance = 5.0f;
    public float Height = 2.0f;
    private PlayerInputController input;
    private Transform target;
    private MoodiePlayerMachine machine;
    private float yRotation;
    private CustomController controller;
    private void Start()
    {
        input = PlayerTarget.GetComponent<PlayerInputController>();
        machine = PlayerTarget.GetComponent<MoodiePlayerMachine>();
        controller = PlayerTarget.GetComponent<CustomController>();
        target = PlayerTarget.transform;
    }

    private void LateUpdate()
    {
        transform.position = target.position;

        // Vertical mouse input is added into a pitch angle, in degrees, that carries over from
        // frame to frame.
        yRotation += input.Current.MouseInput.y;
        // This axis is perpendicular to both the look direction and the player's up, so rotating
        // around it tilts the view up or down.
        Vector3 horizontalTilt = Vector3.Cross(machine.lookDirection, controller.transform.up);
        transform.rotation = Quaternion.LookRotation(machine.lookDirection, controller.transform.up);
        transform.rotation = Quaternion.AngleAxis(yRotation, horizontalTilt) * transform.rotation;

        // The offsets come after the rotation, so the camera backs off along its pitched forward
        // axis and then rises along the player's up.
        transform.position = transform.position - transform.forward*Distance;
        transform.position = transform.position + controller.transform.up*Height;
    }
}
