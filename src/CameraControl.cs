using UnityEngine;

/// <summary>
/// Управление камерой
/// </summary>
public class CameraControl : MonoBehaviour {

    private Vector3 _rotation;
    private MoveControllerUI _moveControllerUI;

    public MoveControllerUI MoveControllerUI {
        get {
            // While no MoveControllerUI exists, the search runs again on every access, so one
            // added later is picked up.
            return _moveControllerUI ?? (_moveControllerUI = FindObjectOfType<MoveControllerUI>());
        }
    }

    public float MoveSpeed   = 1.0f;   //Скорость перемещения камеры
    public float RotateSpeed = 1.0f;   //Скорость вращения камеры

    public Vector3 MinBounds; //Здесь ограничения по диапазонам для перемещения, которые записаны в Vector3 в самом редакторе (перетаскиваем все объекты для ограничения: пол, стены...)
    public Vector3 MaxBounds; //Здесь ограничения по диапазонам для перемещения, которые записаны в Vector3 в самом редакторе

    public float MinAngle;    //Минимальный угол для ограничения вращения камеры!
    public float MaxAngle;    //Максимальный угол для ограничения вращения камеры!

    private void Start() {
        // Euler angles come back in 0..360, so a start pitch of -10 is stored as 350 and compared
        // to MinAngle/MaxAngle that way.
        _rotation      =  transform.localEulerAngles;  //Инициализация угла поворота камеры

    }
    /// <summary>
    /// Moves and rotates first, then clamps, so one frame's movement cannot leave the bounds.
    /// </summary>
    void Update() {
        if (MoveControllerUI != null) {
            ProcessMoveController();
        } else {
            ProcessMove();
        }

        ProcessRotation();

        // Each axis is clamped on its own against MinBounds/MaxBounds.
        RestictMove(MinBounds,MaxBounds);   //Ограничение диапозона перемещения камеры
    }

    /// <summary>
    /// Отработка кнопок управления
    /// </summary>
    private void ProcessMoveController() {
        if (MoveControllerUI.BtnForward.IsDown) {
            var v = transform.forward;
            // Dropping y keeps pitch from changing height. Looking straight down leaves a zero
            // vector, so there is no movement.
            v.y = 0;
            v.Normalize();
            transform.Translate(v * MoveSpeed * Time.unscaledDeltaTime, Space.World);
        } else if (MoveControllerUI.BtnBackward.IsDown) {
            var v = transform.forward;
            v.y = 0;
            v.Normalize();
            v *= -1;
            transform.Translate(v * MoveSpeed * Time.unscaledDeltaTime, Space.World);
        }


        if (MoveControllerUI.BtnLeft.IsDown) {
            var v = transform.right;
            v.y = 0;
            v.Normalize();
            v *= -1;
            transform.Translate(v * MoveSpeed * Time.unscaledDeltaTime, Space.World);
        } else if (MoveControllerUI.BtnRight.IsDown) {
            var v = transform.right;
            v.y = 0;
            v.Normalize();
            transform.Translate(v * MoveSpeed * Time.unscaledDeltaTime, Space.World);
        }

        if (MoveControllerUI.BtnUp.IsDown) {
            var v = Vector3.up;
            transform.Translate(v * MoveSpeed * Time.unscaledDeltaTime, Space.World);
        } else if (MoveControllerUI.BtnDown.IsDown) {
            var v = Vector3.down;
            transform.Translate(v * MoveSpeed * Time.unscaledDeltaTime, Space.World);
        }
    }

    #region вложенные вызовы методов
    //Обработка вращения камеры 
    private void ProcessRotation() {
        var pos = UltimateJoystick.GetPosition("Look");
        // Not scaled by deltaTime, so turn speed per second depends on frame rate.
        _rotation.y += pos.x * RotateSpeed;
        // Inverted so pushing the stick up tilts the camera up.
        _rotation.x += (pos.y * RotateSpeed * -1f);
        RestrictRotation(MinAngle, MaxAngle); //Ограничение угла обзора камеры
        transform.localEulerAngles = _rotation;
    }
    //Обработка перемещения камеры
    private void ProcessMove() {
        var pos = UltimateJoystick.GetPosition("Move");
        var posVector = new Vector3(pos.x, 0, pos.y);
        // Space.Self lets joystick movement follow the camera's pitch, so height can change.
        transform.Translate(posVector * MoveSpeed * Time.unscaledDeltaTime, Space.Self);
    }

    //Ограничение вращения камеры
    private void RestrictRotation(float minAngle, float maxAngle) {
        if (_rotation.x < minAngle) {
            _rotation.x = minAngle;
        } else if (_rotation.x > maxAngle) {
            _rotation.x = maxAngle;
        }

    }

    //Ограничение перемещения камеры
    private void RestictMove(Vector3 minBounds, Vector3 maxBounds) {
        var nPos = transform.position;

        if (nPos.x < minBounds.x) {
            nPos.x = minBounds.x;
        } else if (nPos.x > maxBounds.x) {
            nPos.x = maxBounds.x;
        }

        //========================================
        if (nPos.y < minBounds.y) {
            nPos.y = minBounds.y;
        } else if (nPos.y > maxBounds.y) {
            nPos.y = maxBounds.y;
        }

        //========================================
        if (nPos.z < minBounds.z) {
            nPos.z = minBounds.z;
        } else if (nPos.z >  maxBounds.z) {
            nPos.z = maxBounds.z;
        }

        transform.position = nPos;
    }
    #endregion
}
