/*
 * Holds the world point and the transform that a camera raycast struck.
 */
using UnityEngine;

public class CameraRayResult
{
	public Vector3 Point { get; set; }

	public Transform HitTransform { get; set; }
}
