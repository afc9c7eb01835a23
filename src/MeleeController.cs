/*
 * Runs a melee unit's movement and attack flags. A coroutine refreshes Enemy with the closest
 * enemy every 0.1 seconds during Battle. Update then picks one of three ranges: stand and attack,
 * move and attack on a timer, or only approach. It also turns the unit toward the enemy around the
 * vertical axis. This class moves the transform, but IsAttacking is only a flag and no damage is
 * dealt here; RangedController reuses the loop, movement and turning.
 */
using UnityEngine;

public class MeleeController : MonoBehaviour
{
    public float FrontAngle = 20f;
    public float MoveSpeed = 1f;
    public float RotationSpeed = 1f;
    public float Range = 3f;
    public float AttackAndMoveRange = 6f;
    public float MoveAttackTimer = 1.3f;
    public bool IsDebug;
    private UnitBase _unitBase;
    private CharacterController _characterController;
    private float _moveAttackTimer;

    public bool IsMoving { get; protected set; }
    public bool IsAttacking { get; protected set; }

    public UnitBase UnitBase
    {
        get { return _unitBase ?? (_unitBase = GetComponent<UnitBase>()); }
    }

    public UnitMark Enemy { get; private set; }

    public CharacterController CharacterController
    {
        get { return _characterController ?? (_characterController = GetComponent<CharacterController>()); }
    }

    void Start()
    {
        StartCoroutine(UnitLoop());
        _moveAttackTimer = MoveAttackTimer;
    }

    protected virtual void Update()
    {
        if (!UnitBase.IsAlive) return;
        if (Enemy == null)
        {
            IsMoving = false;
            IsAttacking = false;
            return;
        }


        var distance = Vector3.Distance(UnitBase.transform.position, Enemy.transform.position);

        // With Range 3 and AttackAndMoveRange 6: at 2 units the unit stands and attacks if facing,
        // at 4 it moves and checks attacking on a timer, and at 8 it only walks.
        if (Range > distance)
        {
            IsMoving = false;
            IsAttacking = IsInFrontOfTarget(Enemy.transform);
        }
        else if (AttackAndMoveRange > distance)
        {
            IsMoving = true;
            // The timer starts equal to MoveAttackTimer and the test is strict, so the first check
            // comes one frame into this band; on a check frame the unit does not move, and
            // IsAttacking keeps its last value between checks.
            if (_moveAttackTimer > MoveAttackTimer)
            {
                IsAttacking = IsInFrontOfTarget(Enemy.transform);
                _moveAttackTimer = 0;
            }
            else
            {
                _moveAttackTimer += Time.deltaTime;
                Move();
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

    public void Move()
    {
        // Movement is along local forward, so the unit walks wherever LookAt has turned it.
        transform.Translate(Vector3.forward * MoveSpeed * Time.deltaTime);
    }

    protected virtual System.Collections.IEnumerator UnitLoop()
    {
        while (true)
        {
            // Outside Battle, Enemy is not refreshed and the last enemy found stays set.
            if (UnitBase.GameManager.GameState == GameStateEnum.Battle)
            {
                RareUpdate();
            }
            yield return new WaitForSeconds(0.1f);
        }
    }

    protected virtual void RareUpdate()
    {
        Enemy = UnitBase.GetClosestEnemy();
    }

    public bool IsInFrontOfTarget(Transform target)
    {
        Vector3 vectorToTarget = target.position - transform.position;
        Vector3 forward = transform.forward;
        var angle = Vector3.Angle(vectorToTarget, forward);
        return angle < FrontAngle;
    }

    public void LookAt(Vector3 pos)
    {
        var direction = pos - transform.position;
        direction.Normalize();
        // Slerping by RotationSpeed * deltaTime covers a fraction of the remaining angle each
        // frame, so turning slows as the unit nears the target direction.
        var rot = Quaternion.Slerp(transform.rotation, Quaternion.LookRotation(direction), RotationSpeed * Time.deltaTime);
        // Keeping only yaw stops the unit from tilting toward enemies above or below it.
        rot = Quaternion.Euler(new Vector3(0, rot.eulerAngles.y, 0));
        transform.rotation = rot;
    }
}
