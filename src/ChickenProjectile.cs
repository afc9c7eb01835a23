/*
 * Drives a homing projectile that, during Battle, retargets to its owner's closest enemy every 0.1
 * seconds, pushes itself forward with physics force each fixed step and faces a point above the
 * target. Once the target is near and inside the front angle, it leaps once and starts a countdown
 * to its own destruction; a second check, started through Helper.Wait with 8, starts the same
 * countdown if none is pending. SelfDestructTimer is the shared flag that ends retargeting and
 * blocks that second countdown. Contacts deal damage through the inherited helper.
 */
using System.Collections;
using UnityEngine;

public class ChickenProjectile : HomingProjectile
{
    private UnitBase _unitBase;
    public Transform DieSplat;
    private bool _isJumped;

    public UnitBase UnitBase
    {
        // Resolved lazily from the same GameObject and cached; without a UnitBase, UnitLoop never
        // picks a target and the chicken stays idle.
        get { return _unitBase ?? (_unitBase = GetComponent<UnitBase>()); }
    }

    public float HitLifeTime = 1.5f;
    public float JumpDistance = 3;
    private Vector3 _eulerAngleVelocity;
    public float JumpForce = 100;

    public bool SelfDestructTimer { get; private set; }

    private void Start()
    {
        StartCoroutine(UnitLoop());
        StartCoroutine(Helper.Wait(8, CheckSelfDestruct) );
    }

    private void Update()
    {
    }

    private void CheckSelfDestruct()
    {
        if (SelfDestructTimer)
            return;

        // This is reached only when no countdown is pending, so a chicken that never jumped is
        // still removed.
        StartCoroutine(SelfDestruct(HitLifeTime));
    }

    private void FixedUpdate()
    {
        if (Target == null) return;

        MoveTowardTarget(Target);

        LookAt(Target);

        // CheckCanJump returns false after the first jump, so this branch runs at most once per
        // projectile.
        if (CheckCanJump(Target))
        {
            Jump();
            StartCoroutine(SelfDestruct(HitLifeTime));
        }
    }

    private void MoveTowardTarget(Transform target)
    {
        // Force is added every physics step along the current facing, so velocity builds up over
        // time; Speed scales the push and is not a speed limit.
        Rigidbody.AddForce(transform.forward * Speed);
    }

    private void LookAt(Transform target)
    {
        // Aiming two units above the target's origin tilts the facing, and with it the forward
        // force, upward.
        transform.LookAt(target.position + Vector3.up * 2);
    }

    private bool CheckCanJump(Transform target)
    {
        if (_isJumped) return false;
        if (target == null) return false;

        // With JumpDistance 3, a target 2.5 units away counts as close and one 3 units away does
        // not.
        var closeToTarget = Vector3.Distance(transform.position, target.position) < JumpDistance;

        return closeToTarget && IsFrontOfTarget;
    }

    private void Jump()
    {
        Debug.Log("Jump");

        Rigidbody.AddForce(transform.forward * JumpForce);

        _isJumped = true;
    }

    private IEnumerator SelfDestruct(float time)
    {
        // Set before waiting, so UnitLoop stops retargeting and CheckSelfDestruct skips for the
        // whole delay.
        SelfDestructTimer = true;


        yield return new WaitForSeconds(time);

        if (DieSplat)
        {
            Debug.Log(" var splat = Instantiate(DieSplat,transform.position, Quaternion.identity);");
            var splat = Instantiate(DieSplat, transform.position, Quaternion.identity);

            var particleSystem = splat.GetComponent<ParticleSystem>();
            if (particleSystem)
            {
                particleSystem.Emit(20);
            }
            // The splat is removed two seconds later on its own, while this object is destroyed
            // right after.
            Destroy(splat.gameObject, 2);
        }

        Destroy(gameObject);
    }

    protected override void OnCollisionEnter(Collision collision)
    {
        TryApplyDamageOnCollision(collision);
    }

    protected virtual System.Collections.IEnumerator UnitLoop()
    {
        while (!SelfDestructTimer)
        {
            if (UnitBase != null && UnitBase.GameManager != null && UnitBase.GameManager.GameState == GameStateEnum.Battle)
            {
                RareUpdate();
            }
            yield return new WaitForSeconds(0.1f);
        }
    }

    protected virtual void RareUpdate()
    {
        var enemy = UnitBase.GetClosestEnemy();

        if (enemy != null)
        {
          Target = enemy.transform;
        }
    }
}
