/*
 * Tracks whether a movement button is held and tints its background while it is: pointer down
 * applies the parent MoveControllerUI's DownColor, and pointer up restores the image's original
 * colour.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class MoveControllButton : MonoBehaviour , IPointerDownHandler , IPointerUpHandler
{
    private Color? _backedColor;

    private bool _isDown;
    public bool IsDown
    {
        get { return _isDown; }
        private set
        {
            SetBtnBackColor(value ? MoveControllerUI.DownColor : _backedColor);
                _isDown = value;
        }
    }

    /// <summary>
    /// The first call records the image's current colour before changing it, so that colour remains
    /// the one restored on release; passing null restores it.
    /// </summary>
    private void SetBtnBackColor(Color? color)
    {
        if (_backedColor == null)
        {
            _backedColor = BgImage.color;
        }
        BgImage.color = color ?? _backedColor.Value;
    }

    private MoveControllerUI _moveControllerUI;
    public MoveControllerUI MoveControllerUI
    {
        get { return _moveControllerUI ?? (_moveControllerUI = GetComponentInParent<MoveControllerUI>()); }
    }

    private Image _bgImage;
    public Image BgImage
    {
        get { return _bgImage ?? (_bgImage = GetComponent<Image>()); }
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        IsDown = true;
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        IsDown = false;
    }

}
