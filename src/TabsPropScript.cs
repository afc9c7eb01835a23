/*
 * A prop that shifts its muscle Rigidbody's centre of mass by COMOffset at start. Whenever it is
 * picked up or dropped, it restores the mass recorded at start and stops any running coroutines.
 */
using UnityEngine;
using RootMotion.Dynamics;

public class TabsPropScript : Prop
{
	[Tooltip("Offset to the default center of mass of the Rigidbody (might improve prop handling).")]
	public Vector3 COMOffset;

	private float defaultColliderRadius;
	private float defaultMass;
	private float defaultAddMass;
	private Rigidbody r;

	protected override void OnStart() {
		r = muscle.GetComponent<Rigidbody>();
		r.centerOfMass += COMOffset;
		defaultMass = r.mass;
	}

	protected override void OnPickUp(PropRoot propRoot) {
		r.mass = defaultMass;

		StopAllCoroutines();
	}

	protected override void OnDrop() {
		r.mass = defaultMass;
		StopAllCoroutines();
	}
}
