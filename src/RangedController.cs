/*
 * Extends the melee controller so the unit shoots instead of striking. A reload counter gates
 * Fire, which either hands off to a ProjectileThrower or spawns ProjectilePrefab at FireMark,
 * spreads its rotation, launches it and lets homing projectiles track the current enemy. Firing
 * can wait FireDelay seconds after an animation trigger. The shooter's colliders are gathered once
 * from the root and set to ignore each spawned projectile. Enemy lookup and turning come from the
 * base class.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class RangedController : MeleeController
{
    public Animator Animator;
    [Tooltip("Optional")]
    public ProjectileThrower ProjectileThrower;

    public Transform FireMark;
    public Transform ProjectilePrefab;
    public string FireAnimationName = "PunchTrigger";
    public float ReloadTime = 5f;
    public float Spread = 5f;
    public float ProjectilePower = 10f;
    public float FireDelay;
    private float _counter;
    private List<Collider> _allColliders;

    public List<Collider> AllColliders
    {
        get
        {
            if (_allColliders == null)
            {
                // Collected once from the whole hierarchy under the root and reused for every
                // shot.
                _allColliders = transform.root.GetComponents<Collider>().ToList();
                _allColliders.AddRange(transform.root.GetComponentsInChildren<Collider>().ToList());
            }

            return _allColliders;
        }
    }

    protected override void Update()
    {
        if (!UnitBase.IsAlive) return;

        _counter += Time.deltaTime;

        var readyToFire = false;
        if (_counter > ReloadTime)
        {
            readyToFire = true;
            // Clamping stops the counter from growing while no shot is taken; each later frame's
            // deltaTime pushes it back over, so readiness holds until a shot resets it.
            _counter = ReloadTime;
        }

        // The counter keeps running with no enemy, so the unit can fire as soon as an enemy is in
        // range.
        if (Enemy == null)
        {
            IsMoving = false;
            IsAttacking = false;
            return;
        }


        var distance = Vector3.Distance(UnitBase.transform.position, Enemy.transform.position);

        // Unlike the melee version there is no move-and-attack band: beyond Range the unit only
        // walks, and IsAttacking is never set to true here.
        if (Range > distance)
        {
            IsMoving = false;
            if (IsInFrontOfTarget(Enemy.transform) && readyToFire)
            {
                // The counter is reset before Fire, so with a FireDelay the reload time counts
                // from the animation trigger, not from the release.
                _counter = 0;
                Fire();
            }
        }
        else
        {
            IsMoving = true;
            IsAttacking = false;
            Move();
        }

        LookAt(Enemy.transform.position);
    }

    public void Fire()
    {
        if (FireDelay > 0)
        {
            StartCoroutine(FireCor());
        }
        else
        {
            FireProjectile();
        }
    }

    private IEnumerator FireCor()
    {
        PlayFireAnim();
        yield return new WaitForSeconds(FireDelay);
        FireProjectile();
    }

    private void PlayFireAnim()
    {
        if (Animator)
        {
            Animator.SetTrigger(FireAnimationName);
        }
    }

    private void FireProjectile()
    {
        if (ProjectileThrower)
        {
            ProjectileThrower.Fire(AllColliders, ProjectilePower);
        }
        else
        {
            var projectile = InstantiteProjectile();

            AddRandomRotation(projectile, Spread);

            ApplyForce(projectile, ProjectilePower);


            // This runs right after spawning, in the same frame and before any physics step, so
            // the projectile can't strike the shooter's own body.
            IgnoreCollisions(projectile, AllColliders);

            TryAssingTarget(projectile, Enemy != null ? Enemy.transform : null);
        }
    }

    private void TryAssingTarget(ProjectileScript projectileScript, Transform target)
    {
        if (target == null) return;


        // Projectiles that are not homing ignore the target.
        var hprojectile = projectileScript as HomingProjectile;

        if (hprojectile == null) return;
        hprojectile.AssignTarget(target);
    }

    private ProjectileScript InstantiteProjectile()
    {
        var projectileArrow = Instantiate(ProjectilePrefab, FireMark.position, FireMark.rotation);

        return projectileArrow.GetComponent<ProjectileScript>();
    }

    public void ApplyForce(ProjectileScript projectile, float force)
    {
        // VelocityChange ignores mass, so ProjectilePower becomes the launch speed in units per
        // second along the spread-adjusted forward direction.
        projectile.Rigidbody.AddForce(projectile.transform.forward * force, ForceMode.VelocityChange);
    }

    public void AddRandomRotation(ProjectileScript projectile, float spread)
    {
        var euler = projectile.transform.localEulerAngles;
        // Each axis gets its own offset between -spread and spread degrees, so Spread 5 can turn
        // the shot up to 5 degrees on each axis.
        projectile.transform.localEulerAngles = new Vector3(euler.x + Random.Range(spread * -1, spread), euler.y + Random.Range(spread * -1, spread), euler.z + Random.Range(spread * -1, spread));
    }

    private void IgnoreCollisions(ProjectileScript projectileArrow, List<Collider> colliders)
    {
        projectileArrow.Colliders.ForEach(x => { colliders.ForEach(c => { Physics.IgnoreCollision(x, c); } ); } );
    }
}
