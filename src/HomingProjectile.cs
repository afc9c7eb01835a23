/*
 * Base for projectiles that hold a Target, assigned from outside or by subclasses, and can tell
 * whether that target lies within FrontAngle degrees of their forward direction.
 */
using UnityEngine;

public class HomingProjectile : ProjectileScript
{
    public float FrontAngle;

    public float Speed = 1f;
    public float RotationSpeed = 1f;

    public Transform Target { get; protected set; }

    public bool IsFrontOfTarget
    {
        get
        {
            if (Target == null)
                return false;

            Vector3 vectorToTarget = Target.position - transform.position;

            Vector3 forward = transform.forward;
            var angle = Vector3.Angle(vectorToTarget, forward);
            // Vector3.Angle is unsigned, from 0 to 180, so FrontAngle is the half-width of a cone.
            return angle < FrontAngle;
        }
    }

    public void AssignTarget(Transform target)
    {
        Target = target;
    }
}
