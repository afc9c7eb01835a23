/*
 * Shows a short coloured message in a panel and hides it after FadeTime seconds. The instance that
 * last ran Start becomes the static target of ShowMessage, and OnDestroy clears it only if it is
 * still that instance, so calls made before Start or after destruction are silently dropped.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class MessageBoxUI : MonoBehaviour
{
    public Transform MainPanelTransform;
    public Text MessageText;
      
    private static MessageBoxUI _messageBoxUI;
    public Color NotificationColor;
    public Color WarningColor;
    public Color ErrorColor;

    public float FadeTime = 2;

    // Use this for initialization
    void Start()
    {
        _messageBoxUI = this;
    }

    void OnDestroy()
    {
        if (_messageBoxUI == this)
        {
            _messageBoxUI = null;
        }
    }

    public static void ShowMessage(string text, MessageTypeEnum messageType = MessageTypeEnum.Nofication)
    {
        if (_messageBoxUI == null)
        {
            return;
        }
        _messageBoxUI.Show(text,messageType);
    }

    public void Show(string text ="",MessageTypeEnum messageType= MessageTypeEnum.Nofication)
    {
        MainPanelTransform.gameObject.SetActive(true);

        MessageText.color = MessageEnumToColor(messageType);
        MessageText.text = text;
        // Stopping the earlier countdown gives each new message a full FadeTime; with 2 seconds,
        // messages shown at 0 and 1.5 hide the panel at 3.5, not at 2.
        StopAllCoroutines();
        StartCoroutine(HideCor());
    }

    private IEnumerator HideCor()
    {

        yield return new WaitForSeconds(FadeTime);
        Hide();
    }

    public void Hide()
    {
        MainPanelTransform.gameObject.SetActive(false);
    }

    public Color MessageEnumToColor(MessageTypeEnum messageType)
    {
        switch (messageType)
        {
            case MessageTypeEnum.Nofication:
                return NotificationColor;
            case MessageTypeEnum.Warning:
                return WarningColor;
            case MessageTypeEnum.Error:
                return ErrorColor;
            default:
                return NotificationColor;
        }
    }
}
