/*
 * Keeps this UI element over a world object by projecting SnapTo's position to screen pixels each
 * frame.
 */
using UnityEngine;
using UnityEngine.UI;

public class GuiSnapToObject : MonoBehaviour {

    private Camera _camera;
    private RectTransform _rectTransform;

    public Camera Camera {
        get {
            // Takes whichever active camera is found first.
            return _camera ??  (_camera = FindObjectOfType<Camera>());
        }
    }

    public RectTransform RectTransform {
        get {
            return _rectTransform ?? (_rectTransform = GetComponent<RectTransform>());
        }
    }

    public Transform SnapTo;

    public bool Visible { get; private set; }

    private void Update() {
        if (SnapTo == null) return;

        var pos = Camera.WorldToScreenPoint(SnapTo.transform.position);
        // A negative depth means the target is behind the camera; Visible only reports this and
        // nothing is hidden.
        Visible = pos.z > 0;
        RectTransform.SetPosition(new Vector2(pos.x, pos.y), CoordinateSystem.ScreenSpacePixels,false);
    }

}
