/*
 * A weapon tied to one ragdoll element. At Start it subscribes to that element's destroyed and
 * disconnected events, and either event disables it. Disabling clears the WeaponPin target and
 * drops the joint when the weapon has no ElementHealth of its own. It then turns the body into a
 * free-falling object with zeroed velocities and fixed drag. OnDestroy removes the subscriptions.
 */
using UnityEngine;

public class WeaponScript : WeaponBase
{
	public Transform ConnectedRagdollElement;
	public float DebugDamageInterval;

	ElementHealth _pinedElementHealth;

	ElementHealth _currentElementHealth;
	public ElementHealth CurrentElementHealth
	{
		get
		{
			return _currentElementHealth ?? (_currentElementHealth = GetComponent<ElementHealth>());
		}
	}

	Joint _joint;
	public Joint Joint
	{
		get
		{
			return _joint ?? (_joint = GetComponent<Joint>());
		}
	}

	WeaponPin _weaponPin;
	public WeaponPin WeaponPin
	{
		get
		{
			return _weaponPin ?? (_weaponPin = GetComponent<WeaponPin>());
		}
	}

	void Start()
	{
		ConfigureRagdollPin();
	}

	public void ConfigureRagdollPin()
	{
		// Without a connected element, or when that element has no ElementHealth, nothing is
		// subscribed, so the weapon stays enabled until Disable is called directly.
		if (!ConnectedRagdollElement)
		{
			return;
		}

		_pinedElementHealth = ConnectedRagdollElement.GetComponent<ElementHealth>();
		if (_pinedElementHealth == null)
		{
			return;
		}

		_pinedElementHealth.ElementDestoyed += _pinedElementHealth_ElementDestoyed;
		_pinedElementHealth.ElementDisconnected += _pinedElementHealth_ElementDisconnected;
	}

	void OnDestroy()
	{
		if (_pinedElementHealth != null)
		{
			_pinedElementHealth.ElementDestoyed -= _pinedElementHealth_ElementDestoyed;
			_pinedElementHealth.ElementDisconnected -= _pinedElementHealth_ElementDisconnected;
		}
	}

	void _pinedElementHealth_ElementDisconnected(ElementHealth elementHealth)
	{
		Disable();
	}

	void _pinedElementHealth_ElementDestoyed(ElementHealth elementHealth)
	{
		Disable();
	}

	public override void Disable()
	{
		// The check is repeated here so that the pin, joint and Rigidbody changes below run only
		// once.
		if (Disabled == true)
		{
			return;
		}

		base.Disable();

		if (WeaponPin)
		{
			WeaponPin.PinTo = null;
		}

		//weapon is attached directly to object
		if (Joint && !CurrentElementHealth)
		{
			Joint.connectedBody = null;
			Destroy(Joint);
		}

		Rigidbody.useGravity = true;
		Rigidbody.velocity = new Vector3();
		Rigidbody.angularVelocity = new Vector3();
		Rigidbody.drag = 0.5f;
		Rigidbody.angularDrag = 0.2f;
	}
}
