// Stand-in for the character controller asset the planet walker uses (not the asset itself): the
// controller, its machine that is told the gravity's up, the look direction and the player's input.
using UnityEngine;

public class CustomController : MonoBehaviour
{
}

public class CollisionSphere
{
}

public class SuperCollisionType : MonoBehaviour
{
}

public class PlayerMachine : MonoBehaviour
{
    /// <summary>The up the machine walks by, as the gravity last gave it.</summary>
    public Vector3 up = Vector3.up;

    public void RotateGravity(Vector3 upDirection)
    {
        up = upDirection;
    }
}

/// <summary>Turns its look direction with the mouse, keeping it level with the walker's up.</summary>
public class MoodiePlayerMachine : MonoBehaviour
{
    public Vector3 lookDirection = Vector3.forward;

    void Update()
    {
        var turn = GetComponent<PlayerInputController>().Current.MouseInput.x;
        var look = Quaternion.AngleAxis(turn, transform.up) * lookDirection;
        look -= transform.up * Vector3.Dot(look, transform.up);
        if (look != Vector3.zero)
            lookDirection = look.normalized;
    }
}

/// <summary>Reads the device each frame: the mouse's movement since the last frame, in degrees.</summary>
public class PlayerInputController : MonoBehaviour
{
    const float MouseSensitivity = 0.1f;
    Vector3 _lastMousePosition;

    public PlayerInput Current;

    void Start()
    {
        _lastMousePosition = Input.mousePosition;
    }

    void Update()
    {
        var mouseMove = (Input.mousePosition - _lastMousePosition) * MouseSensitivity;
        _lastMousePosition = Input.mousePosition;
        Current = new PlayerInput { MouseInput = new Vector2(mouseMove.x, mouseMove.y) };
    }
}
