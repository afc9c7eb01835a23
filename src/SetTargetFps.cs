using UnityEngine;

public class SetTargetFps : MonoBehaviour
{
	public int TargetFps = 60;

	// Use this for initialization
	void Start ()
	{
		// Zero or negative values leave the platform default frame rate unchanged.
		if (TargetFps > 0)
		{
			Application.targetFrameRate = TargetFps;
		}
	}
}
