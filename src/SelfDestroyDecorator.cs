/*
 * Destroys its GameObject once no renderer on it or its children is visible. Start passes
 * DestroyCheckOffSet and the start of the check loop to Helper.Wait. The loop then checks every
 * three real-time seconds, unaffected by time scale.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public class SelfDestroyDecorator : MonoBehaviour
{

	private List<Renderer> _renderers;
	public List<Renderer> Renderers
	{
		get
		{
			if (_renderers == null)
			{
				_renderers = GetComponents<Renderer>().ToList();
				_renderers.AddRange(GetComponentsInChildren<Renderer>().ToList());
			}
			return _renderers;
		}
	}
	public float DestroyCheckOffSet = 0.0f;

	// Use this for initialization
	void Start ()
	{
	   StartCoroutine(Helper.Wait(DestroyCheckOffSet, () => StartCoroutine(CheckForDestroyCor())));
	}

	IEnumerator CheckForDestroyCor()
	{
		var destroyed = false;
		while (!destroyed)
		{
			// With no renderers at all, All returns true, so the object is destroyed on the first
			// check.
			if (Renderers.All(x => !x.isVisible))
			{
				destroyed = true;
				Destroy(gameObject);
			}
			yield return new WaitForSecondsRealtime(3f);
		}
		yield return null;
	}
}
