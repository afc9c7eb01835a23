/*
 * Shows one level in the level list: Configure stores the model and whether the level can be
 * played, then sets the lock sprite and the displayed number, and a pointer click passes this
 * entry to Clicked subscribers.
 */
using System;
using Assets.Scripts.MyScripts;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class LevelEntryUI : MonoBehaviour , IPointerClickHandler
{
    public Sprite LockedSprite;
    public Sprite UnlockedSprite;
    public Image LockedImage;
    private Text _numberText;
    public event Action<LevelEntryUI> Clicked;

    public LevelModel Model { get; private set; }
    public bool CanPlay { get; private set; }
    public Text NumberText
    {
        get { return _numberText ?? (_numberText = GetComponentInChildren<Text>()); }
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (Clicked != null)
        {
            // Clicks are raised even for locked entries, so subscribers must check CanPlay
            // themselves.
            Clicked(this);
        }
    }

    public void Configure(LevelModel model, bool canPlay)
    {
        Model = model;
        CanPlay = canPlay;
        Refresh();
    }

    private void Refresh()
    {
        LockedImage.sprite = CanPlay ? UnlockedSprite : LockedSprite;
        // Number 0 is shown as "1".
        NumberText.text = (Model.Number + 1).ToString();
    }
}
