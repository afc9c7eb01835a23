/*
 * Raycasts from the camera through the mouse position, up to 1000 units, and returns the hit point
 * and transform, or null on a miss.
 */
using UnityEngine;

public class ObjectPlacer : MonoBehaviour {

	public static CameraRayResult GetPointOnMesh(Camera camera)
	{
		var ray = camera.ScreenPointToRay(Input.mousePosition);
		RaycastHit hit;
		if (Physics.Raycast(ray, out hit, 1000))
		{
			return new CameraRayResult()
			{
				Point = hit.point,
				HitTransform = hit.transform,
			};
		}
		return null;
	}
}
