/*
 * Each time the object is enabled, sets the Scrollbar on the same object to ScrollToOnEnable. It
 * waits one frame first, so the value is applied after that frame's updates.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class ScrollBarRewinder : MonoBehaviour
{
	private Scrollbar _scrollbar;

	public float ScrollToOnEnable = 1f;

	public Scrollbar Scrollbar
	{
		get { return _scrollbar ?? (_scrollbar = GetComponent<Scrollbar>()); }
	}

	// Use this for initialization
	void OnEnable ()
	{
		StartCoroutine(RewindCor());
	}

	private IEnumerator RewindCor()
	{
		yield return null;
		Scrollbar.value = ScrollToOnEnable;
	}
}
