/*
 * Deals contact damage. When it collides with an object carrying ElementHealth, it hits for
 * Damage, subject to the Disabled, CanApplyDamage, CanHitWeapon and side checks, and only once the
 * reload counter has passed DamageTimeInterval. Update advances that counter, and each hit resets
 * it to zero.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class WeaponBase : MonoBehaviour
{
	public bool IsDebug;
	public bool Disabled { get; private set; }
	protected float DamageCounter = 0;
	protected float DamageTimeInterval = 1;

	public bool CanApplyDamage = true;
	public bool CanHitWeapon = false;
	public bool CanFriendlyFire = false;
	public int Damage = 100;

	List<Collider> _weaponColliders;
	public List<Collider> WeaponColliders
	{
		get
		{
			if (_weaponColliders == null)
			{
				// Collects colliders on this object and its children; GetComponentsInChildren also
				// returns this object's own colliders, so those appear in the list twice.
				_weaponColliders = GetComponents<Collider>().ToList();
				_weaponColliders.AddRange(GetComponentsInChildren<Collider>());
			}
			return _weaponColliders;
		}
	}

	UnitBase _unitBase;
	public UnitBase UnitBase
	{
		get
		{
			return _unitBase ?? (_unitBase = transform.root.GetComponentInChildren<UnitBase>());
		}
	}

	Rigidbody _rigidbody;
	public Rigidbody Rigidbody
	{
		get
		{
			return _rigidbody ?? (_rigidbody = GetComponent<Rigidbody>());
		}
	}

	public bool Reloaded
	{
		get
		{
			var result = DamageCounter > DamageTimeInterval;
			if (IsDebug)
			{
				Debug.Log(string.Format("reloaded {0} DamageCounter {1} DamageTimeInterval {2}", result, DamageCounter, DamageTimeInterval));
			}

			return result;
		}
	}

	protected virtual void Update()
	{
		DamageCounter += Time.deltaTime;
		if (DamageCounter > DamageTimeInterval)
		{
			// Clamps the counter just above the interval, so Reloaded stays true and the value
			// stops growing while idle; with an interval of 1 it rests at 1.1.
			DamageCounter = DamageTimeInterval + 0.1f;
		}
	}

	public virtual void Disable()
	{
		if (Disabled == true)
		{
			return;
		}

		Disabled = true;
	}

	protected virtual void OnCollisionEnter(Collision collision)
	{
		if (Disabled == true)
		{
			return;
		}

		if (CanApplyDamage == false)
		{
			return;
		}

		var otherElementHealth = collision.transform.GetComponent<ElementHealth>();

		var otherWeapon = collision.transform.GetComponent<WeaponScript>();


		if (otherElementHealth != null)
		{
			if (otherWeapon == null || CanHitWeapon == true)
			{



				// Friendly fire skips the side check; otherwise both unit marks must exist and
				// have different Side values.
				if (CanFriendlyFire || (UnitBase != null && UnitBase.UnitMark != null && otherElementHealth.UnitMark != null && UnitBase.UnitMark.Side != otherElementHealth.UnitMark.Side))
				{
					
					if (Reloaded == true)
					{
						otherElementHealth.Hit(Damage);
						DamageCounter = 0;
					}
				}
			}
		}
	}
}
