/*
 * Turns a Button into an on/off toggle: Start hooks its click, and each click flips IsOn, notifies
 * StatusChanged subscribers with the new value and then swaps the sprite.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class ToggleButton : MonoBehaviour
{
    public bool IsOn;
    public Sprite OnSprite;
    public Sprite OffSprite;
    public Image ToggleImage;

    public event Action<ToggleButton, bool> StatusChanged;


    private Button _button;
    public Button Button
    {
        get { return _button ?? (_button = GetComponent<Button>()); }
    }

    // Use this for initialization
    void Start()
    {
        Button.onClick.AddListener(ToggleClick);
        Refresh();
    }

    private void ToggleClick()
    {
        IsOn = !IsOn;
        if (StatusChanged != null)
        {
            StatusChanged(this,IsOn);
        }
        Refresh();
    }

    private void Refresh()
    {
        // The sprite update is skipped unless the image and both sprites are assigned, so IsOn
        // still toggles without visuals.
        if (ToggleImage && OnSprite && OffSprite)
        {
            ToggleImage.sprite = IsOn ? OnSprite : OffSprite;
        }
    }

    public void Enable()
    {
        Button.interactable = true;
    }

    public void Disable()
    {
        Button.interactable = false;
    }
}
