using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Scales the drag threshold to screen density so a drag needs the same physical distance on every
/// device.
/// </summary>
public class EventSystemDragScaller : MonoBehaviour
{
    private int referenceDPI = 100;         //Base DPI of the device
    private float referencePixelDrag = 8f;  //How far the pointer can be dragged in pixels

    void Start()
    {
        SetDragThreshold();
    }

    /// <summary>
    /// This function Scales the DragThreshold So the object that implement dragging will work based on current dpi.
    /// </summary>
    private void SetDragThreshold()
    {
        // Example: 320 dpi / 100 * 8 = 25.6, rounded to 26 pixels; if Screen.dpi reports 0 the
        // threshold becomes 0.
        EventSystem.current.pixelDragThreshold = Mathf.RoundToInt(Screen.dpi / referenceDPI * referencePixelDrag);
    }
}
