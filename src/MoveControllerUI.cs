/*
 * Holds the six directional movement buttons and the shared DownColor that child
 * MoveControllButton components apply while pressed.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class MoveControllerUI : MonoBehaviour
{
    public MoveControllButton BtnUp;
    public MoveControllButton BtnDown;
    public MoveControllButton BtnLeft;
    public MoveControllButton BtnRight;
    public MoveControllButton BtnForward;
    public MoveControllButton BtnBackward;

    public Color DownColor;
}
