/*
 * A homing projectile that flies without gravity straight toward its target at Speed units per
 * second by setting its position directly, without forces. It disappears after ProjectileLifeTime
 * seconds or on its first collision, where it applies base damage and spawns an impact effect that
 * lasts 1.5 seconds.
 */
using UnityEngine;

public class MagicProjectile : HomingProjectile
{
    public float ProjectileLifeTime = 2;
    public Transform HitImpactPrefab;

    private void Start()
    {
        Rigidbody.useGravity = false;
        Destroy(gameObject, ProjectileLifeTime);
    }

    private void Update()
    {
        if (Target == null) return;

        MoveToward(Target);
    }

    public void MoveToward(Transform target)
    {
        // Taking one frame's step at a time lets MoveTowards stop exactly on the target instead of
        // overshooting it.
        var step = Time.deltaTime * Speed; // calculate distance to move
        var pos = Vector3.MoveTowards(transform.position, target.transform.position, step);

        transform.position = pos;        
    }

    protected override void OnCollisionEnter(Collision collision)
    {
        base.OnCollisionEnter(collision);

        if (HitImpactPrefab)
        {
            var impact = Instantiate(HitImpactPrefab, transform.position, Quaternion.identity);

            Destroy(impact.gameObject, 1.5f);
        }

        Destroy(gameObject);
    }
}
