using System;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// The image of one body part in the ragdoll status panel; a click on it raises Click.
/// </summary>
public class RagdollStatElementUI : MonoBehaviour, IPointerClickHandler
{
    public BodyPartTypeEnum BodyPartType;

    public event Action<RagdollStatElementUI> Click;

    public void OnPointerClick(PointerEventData eventData)
    {
        if (Click != null)
        {
            Click(this);
        }
    }
}
