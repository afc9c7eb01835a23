/*
 * Base projectile. On contact it damages a body part's ElementHealth at most once per unit, and it
 * skips parts that also carry a WeaponScript unless CanHitWeapon is set. On the first contact it
 * schedules its own destruction three seconds later.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class ProjectileScript : MonoBehaviour
{
    public int Damage = 100;
    public bool CanHitWeapon;
    private Rigidbody _rigidbody;
    private List<Collider> _colliders;
    private bool _collided;
    private List<UnitBase> hitUnits = new List<UnitBase>();

    public Rigidbody Rigidbody
    {
        get { return _rigidbody ?? (_rigidbody = GetComponent<Rigidbody>()); }
    }

    public List<Collider> Colliders
    {
        get
        {
            if (_colliders == null)
            {
                // The list is built on first access, so colliders added afterwards are not
                // included.
                _colliders = GetComponents<Collider>().ToList();
                _colliders.AddRange(GetComponentsInChildren<Collider>().ToList());
            }
            return _colliders;
        }
    }

    private void Start()
    {
    }

    protected virtual void OnCollisionEnter(Collision collision)
    {
       TryApplyDamageOnCollision(collision);

        // Damage is attempted on every contact, but destruction is scheduled only once.
        if (_collided)
            return;
        _collided = true;

        Destroy(gameObject, 3);
    }

    protected void TryApplyDamageOnCollision(Collision collision)
    {
        var elementHealth = collision.transform.GetComponent<ElementHealth>();
        var weaponScript = collision.transform.GetComponent<WeaponScript>();

        // hitUnits blocks hits on further parts of a unit already struck, so an arrow that grazes
        // an arm and then strikes the chest deals damage only once.
        if (elementHealth && elementHealth.UnitMark && hitUnits.Contains(elementHealth.UnitMark.UnitBase))
            return;

        if (elementHealth != null)
        {
            if (weaponScript == null || CanHitWeapon)
            {
                // A part with no UnitMark is hit but not recorded, so it can be hit again.
                if (elementHealth.UnitMark)
                    hitUnits.Add(elementHealth.UnitMark.UnitBase);

                elementHealth.Hit(Damage);
            }
        }
    }
}
