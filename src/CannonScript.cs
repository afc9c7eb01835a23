/*
 * Aims a turret at the nearest living unit on another side and fires projectiles at it. A
 * coroutine picks the target every 0.1 s while the game is in battle. Update turns the turret
 * toward that target about the vertical axis and fires once the target is within FrontAngle of its
 * forward direction and the reload time has passed. A shot either spawns projectiles at once, or
 * raises PrepareToFire, waits FireDelay and then spawns them; both paths raise Fired. All this
 * stops once the connected unit's health drops below zero. Start needs ConnectedUnit to be set,
 * because it wires the health, crew-controller and game-state handlers.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class CannonScript : MonoBehaviour
{
    public Transform FireMark;
    public UnitMark ConnectedUnit;
    public UnitMark Enemy { get; private set; }
    public Transform UnitPlaceMark;
    public Transform ProjectilePrefab;
    public float RotationSpeed = 5f;
    public float RealoadTime = 5f;
    public float FrontAngle = 20f;
    public float ProjectilePower = 100f;
    public float Spread = 30f;
    /// <summary>
    /// Seconds since the last shot. Update caps it just above RealoadTime, and any game-state
    /// change sets it back to zero.
    /// </summary>
    private float _reloadTimeTimer;
    public float FireDelay = 0f;

    public event Action PrepareToFire;
    public event Action Fired;

    [HideInInspector]
    public bool CrewIsAlive = true;
    private GameManager _gameManager;
    private UnitManager _unitManager;
    private List<Collider> _colliders;
    public GameManager GameManager
    {
        get
        {
            // Found once and then cached; if no GameManager exists yet, the search runs again on
            // each access.
            return _gameManager ?? (_gameManager = FindObjectOfType<GameManager>());
        }
    }
    public UnitManager UnitManager
    {
        get
        {
            return _unitManager ?? (_unitManager = FindObjectOfType<UnitManager>());
        }
    }
    public List<Collider> Colliders
    {
        get
        {
            // Every collider under this object's root, gathered on first use. Colliders added
            // later are not in the list, so new projectiles do not ignore them.
            return _colliders ?? (_colliders = transform.root.GetComponentsInChildren<Collider>().ToList());
        }
    }

    void Start()
    {
        // This handler is what sets CrewIsAlive false. The crew controller is configured with this
        // cannon before the game-state handler is added.
        ConnectedUnit.UnitBase.Health.HealthBelowZero += Health_HealthBelowZero;
        StartCoroutine(UnitLoop());
        ConnectedUnit.GetComponent<CrewUnitController>().Configure(this);
        GameManager.GameStateChanged += GameManager_GameStateChanged;
    }

    private void GameManager_GameStateChanged(GameStateEnum state)
    {
        // Any state change restarts the reload, so the first shot in the new state comes a full
        // RealoadTime later.
        _reloadTimeTimer = 0f;
    }

    private void Health_HealthBelowZero(Health health)
    {
        CrewIsAlive = false;
    }

    void Update()
    {
        if (!CrewIsAlive) return;

        _reloadTimeTimer = _reloadTimeTimer + Time.deltaTime;
        if (_reloadTimeTimer > RealoadTime)
        {
            // With RealoadTime 5, the timer is held at 6. That still counts as loaded, and the
            // value stops growing while no target is in front.
            _reloadTimeTimer = RealoadTime + 1;
        }

        // Enemy may be up to 0.1 s old, since it is only refreshed by UnitLoop.
        if (Enemy != null && IsInFrontOfTarget(Enemy.transform) && _reloadTimeTimer > RealoadTime)
        {
            _reloadTimeTimer = 0;
            Fire();
        }

        if (Enemy != null)
        {
            // Turning goes on while reloading, so the turret is already facing the target when it
            // is ready to fire.
            LookAt(Enemy.transform.position);
        }
    }

    public void Fire()
    {
        // Firing with delay
        if (FireDelay > 0f)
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
        // Call prepare to fire
        if (PrepareToFire != null) 
        {
            PrepareToFire();
        }

        // Update has already reset the reload timer, so the delay runs inside the reload time. If
        // FireDelay is longer than RealoadTime, delayed shots overlap.
        yield return new WaitForSeconds(FireDelay);
        FireProjectile();
    }

    private void FireProjectile()
    {
        var projectiles = InstantiteProjectile();
        // Collisions are ignored before the push, so the projectile does not strike the cannon's
        // own hierarchy.
        IgnoreCollisions(projectiles, Colliders);
        AddRandomRotation(projectiles, Spread);
        ApplyForce(projectiles, ProjectilePower);

        // Call fired
        if (Fired != null) 
        {
            Fired();
        }    
    }

    private List<ProjectileScript> InstantiteProjectile()
    {
        var tr = Instantiate(ProjectilePrefab, FireMark.position, FireMark.rotation);       
        var ret = tr.GetComponents<ProjectileScript>().ToList();
        // GetComponentsInChildren also returns the root's own components; Except leaves out the
        // ones already listed, so no projectile is handled twice.
        ret.AddRange(tr.GetComponentsInChildren<ProjectileScript>().Except(ret));
        return ret;
    }

    public void ApplyForce(List<ProjectileScript> projectiles, float force)
    {
        // VelocityChange adds speed without regard to mass, along each projectile's forward
        // direction after the spread rotation.
        projectiles.ForEach(projectile => projectile.Rigidbody.AddForce(projectile.transform.forward * force, ForceMode.VelocityChange));
    }

    public void AddRandomRotation(List<ProjectileScript> projectiles, float spread)
    {
        projectiles.ForEach((ProjectileScript projectile) =>
        {
            // Each axis gets its own random offset in [-spread, spread]. With Spread 30, each
            // angle can be off by up to 30 degrees.
            projectile.transform.rotation *= Quaternion.Euler(
                UnityEngine.Random.Range(spread * -1, spread),
                UnityEngine.Random.Range(spread * -1, spread),
                UnityEngine.Random.Range(spread * -1, spread)
                );
        });
    }

    private void IgnoreCollisions(List<ProjectileScript> projectiles, List<Collider> colliders)
    {
        projectiles.ForEach(projectile =>
        {
            projectile.Colliders.ForEach(x =>
            {
                colliders.ForEach(c =>
                {
                    // Every projectile collider is paired with every cannon collider.
                    Physics.IgnoreCollision(x, c);
                });
            });
        });
    }

    public void LookAt(Vector3 pos)
    {
        var dir = pos - transform.position;
        dir.Normalize();

        // RotationSpeed is in degrees per second, so 5 turns at most 5 degrees a second. The next
        // line keeps only the yaw, so the turret stays level.
        var rot = Quaternion.RotateTowards(transform.rotation, Quaternion.LookRotation(dir), RotationSpeed * Time.deltaTime);
        rot = Quaternion.Euler(new Vector3(0f, rot.eulerAngles.y, 0f));
        transform.rotation = rot;
    }

    IEnumerator UnitLoop()
    {
        while (true)
        {
            if (GameManager.GameState == GameStateEnum.Battle)
            {
                RareUpdate();
            }
            // Outside battle Enemy is not refreshed, and it keeps its last value.
            yield return new WaitForSeconds(0.1f);
        }
    }

    private void RareUpdate()
    {
        Enemy = GetClosestEnemy();
    }

    public UnitMark GetClosestEnemy()
    {
        // Returns null when no unit qualifies, and Update then neither fires nor turns. The
        // transform check leaves the cannon itself out.
        return UnitManager.GetAllUnits()
            .Where(x => x.Side != ConnectedUnit.Side && x.UnitBase.IsAlive && x.transform != transform)
            .OrderBy(x => Vector3.Distance(transform.position, x.transform.position))
            .FirstOrDefault();
    }

    public bool IsInFrontOfTarget(Transform target)
    {
        var vectorToTarget = target.position - transform.position;
        var forward = transform.forward;
        // Vector3.Angle is unsigned and includes height, so FrontAngle 20 is a 20° cone around
        // forward.
        var angle = Vector3.Angle(vectorToTarget, forward);
        return angle < FrontAngle;
    }
}
