/*
 * On each physics step, eases this transform's rotation and position toward PinTo by a fraction of
 * Time.deltaTime times the speed; setting PinTo to null stops the following.
 */
using UnityEngine;

public class WeaponPin : MonoBehaviour
{
	public Transform PinTo;
	public float SpeedRotation = 20;
	public float SpeedPosition = 20;

	void FixedUpdate()
	{
		if (PinTo != null)
		{
			MoveToPos();
		}
	}

	void MoveToPos()
	{
		// With a 0.02 step and speed 20, t is 0.4, so each step closes 40% of the remaining gap;
		// Lerp clamps t at 1.
		var rotation = Quaternion.Lerp(transform.rotation, PinTo.transform.rotation, Time.deltaTime * SpeedRotation);
		transform.rotation = rotation;

		var position = Vector3.Lerp(transform.position, PinTo.transform.position, Time.deltaTime * SpeedPosition);
		transform.position = position;
	}
}
