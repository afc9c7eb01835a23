/*
 * Hidden unlock panel. More than ten clicks on EnableGodCaller within one five-second window open
 * GodModePanel. Its accept button, given the matching text, unlocks every level and closes the
 * panel.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class GodModeUI : MonoBehaviour {

	public Button EnableGodCaller;
	public Transform GodModePanel;
	public InputField GodModePassInput;
	public Button GodModeAcceptButton;
	public Button ClosePanelButton;

	private int _callClick = 0;

	// Use this for initialization
	void Start ()
	{
		EnableGodCaller.onClick.AddListener(GodModeCallerBtnClick);
		GodModeAcceptButton.onClick.AddListener(GodModeAcceptClick);
		ClosePanelButton.onClick.AddListener(Close);
		StartCoroutine(ResetLooper());
	}

	private void GodModeAcceptClick()
	{
		// A wrong entry leaves the panel open and does nothing else.
		if (GodModePassInput.text == "GOD_MODE_PASSWORD")
		{
			GodMode.UnlockAllLevels();
			Close();
		}
	}

	private void GodModeCallerBtnClick()
	{
		_callClick++;
		if (_callClick > 10)
		{
			ShowGodModePanel();
		}
	}

	private IEnumerator ResetLooper()
	{
		// The counter resets every five seconds counted from Start, not from the first click. So
		// the eleven clicks must all fall between two resets.
		while (true)
		{
			yield return new WaitForSeconds(5f);
			_callClick = 0;			
		}
	}

	private void ShowGodModePanel()
	{
		GodModePanel.gameObject.SetActive(true);
	}

	public void Close()
	{
		GodModePanel.gameObject.SetActive(false);
	}
}
