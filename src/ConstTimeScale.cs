using UnityEngine;

/// <summary>
/// Reapplies the time scale every frame, so changes made elsewhere are overwritten.
/// </summary>
public class ConstTimeScale : MonoBehaviour
{
	public float TimeScale = 1f;

	// Use this for initialization
	void Start ()
	{
		Time.timeScale = TimeScale;
	}
	
	// Update is called once per frame
	void Update () {
		Time.timeScale = TimeScale;
		// Scales the physics step with time, e.g. a TimeScale of 0.5 gives 0.01 seconds.
		Time.fixedDeltaTime = 0.02f * Time.timeScale;
	}
}
