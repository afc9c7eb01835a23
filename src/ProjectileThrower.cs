/*
 * Fires a burst of ProjectileCount projectiles, one every TimeBetweenProjectiled seconds. Each is
 * turned about its local vertical axis by an angle stepped from MinFireAngle toward MaxFireAngle,
 * pushed forward and told to ignore the given colliders. IsFiring is true from Fire until the
 * burst ends. Calling Fire again cancels the running burst and starts a new one.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ProjectileThrower : MonoBehaviour
{
    public Transform FireMark;
    public Transform ProjectilePrefab;
    public int ProjectileCount = 1;
    public float TimeBetweenProjectiled = 0.1f;
    public float MinFireAngle = -5f;
    public float MaxFireAngle = 5f;

    public bool IsFiring { get; private set; }

    public void Fire(List<Collider> colliders, float projectileForce)
    {
        // This ends any burst in progress, including ones started by other coroutines on this
        // component.
        StopAllCoroutines();
        IsFiring = true;
        StartCoroutine(FireCor(colliders, projectileForce));
    }

    private IEnumerator FireCor(List<Collider> colliders, float projectileForce)
    {
        var projectilesInBurst = ProjectileCount;
        var counter = 0;
        while (projectilesInBurst > 0)
        {
            projectilesInBurst--;
            // The wait comes before each shot, so even the first projectile leaves one interval
            // after Fire.
            yield return new WaitForSeconds(TimeBetweenProjectiled);
            FireProjectile(colliders, projectileForce, counter, ProjectileCount);
            counter++;
        }
        IsFiring = false;
    }

    private void FireProjectile(List<Collider> colliders, float projectileForce, int counter, int totalProjectiles)
    {
        var projectile = InstantiteProjectile();
        var angle = GetAngle(MinFireAngle, MaxFireAngle, counter, totalProjectiles);
        ApplyRotation(projectile, angle);
        // The push comes after the rotation, so it follows the stepped angle.
        ApplyForce(projectile, projectileForce);
        IgnoreCollisions(projectile, colliders);
    }

    private float GetAngle(float minAngle, float maxAngle, int counter, int totalProjectiles)
    {
        // The step is counter over total, so MaxFireAngle is never reached. With 3 projectiles and
        // ±5, the angles are -5, -1.67 and 1.67; a single projectile uses MinFireAngle.
        var distance = (float)counter / totalProjectiles;
        return Mathf.Lerp(minAngle, maxAngle, distance);
    }

    private ProjectileScript InstantiteProjectile()
    {
        var tr = GameObject.Instantiate(ProjectilePrefab, FireMark.position, FireMark.rotation);
        return tr.GetComponent<ProjectileScript>();
    }

    public void ApplyForce(ProjectileScript projectile, float force)
    {
        projectile.Rigidbody.AddForce(projectile.transform.forward * force, ForceMode.VelocityChange);
    }

    public void ApplyRotation(ProjectileScript projectile, float angle)
    {
        // Rotate works in local space by default, so the turn is about the projectile's own up
        // axis.
        projectile.transform.Rotate(new Vector3(0f, angle, 0f));
    }

    public void AddRandomRotation(ProjectileScript projectile, float spread)
    {
        var euler = projectile.transform.localEulerAngles;
       
        // Each local Euler angle is moved on its own by up to spread degrees either way.
        projectile.transform.localEulerAngles = new Vector3(
            euler.x + Random.Range(spread * -1, spread),
            euler.y + Random.Range(spread * -1, spread),
            euler.z + Random.Range(spread * -1, spread)
            );
    }

    private void IgnoreCollisions(ProjectileScript projectileArrow, List<Collider> colliders)
    {
        projectileArrow.Colliders.ForEach(x =>
        {
            colliders.ForEach(c =>
            {
                Physics.IgnoreCollision(x, c);
            });
        });
    }

}
