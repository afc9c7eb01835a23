using System;
using UnityEngine;
using RootMotion.Demos;

public class TabsAIMelee : UserControlThirdPerson {

    public Transform DebugTransformTarget;
    public float StoppingDistance = 0.5f;
    public float StoppingThreshold = 1.5f;
    
    protected override void Update()
    {
        if (MoveTarget == null)
            return;
        // Walking halves the length of the move vector.
        var speed = walkByDefault ? 0.5f : 1f;
        Vector3 movePos = MoveTarget.position - transform.position;
        // Flattened so a height difference affects neither distance nor direction.
        movePos.y = 0f;
        // A moving unit stops within 0.5, but a stopped one starts again only beyond 0.75 (0.5 ×
        // 1.5). This keeps it from flickering between stop and go.
        var stopDistance = state.move != Vector3.zero ? StoppingDistance : StoppingDistance * StoppingThreshold;
        state.move = movePos.magnitude > stopDistance ? movePos.normalized * speed : Vector3.zero;

        Debug.Log("state.move " + state.move);
        // Looks at a point 0.2 units to this unit's left of the target.
        state.lookPos = MoveTarget.position + (transform.right * -0.2f);
        
        state.actionIndex = 1;

        if (CanAttack())
        {
            state.actionIndex = 1;
            Debug.Log("CanAttack()");
        }
        else
        {
            state.actionIndex = 0;
        }
    }

    /// <summary>
    /// Gets if the attack can hit the MoveTarget
    /// </summary>
    private bool CanAttack() {
        Vector3 toLook = state.lookPos - transform.position;
        
        // Convert the vector position to a local space so we can compare the enemy position to the agent's field of view
        toLook = Quaternion.Inverse(transform.rotation) * toLook;

        // Angle in degrees from straight ahead. An attack needs the target within 20° either side.
        float angle = Mathf.Atan2(toLook.x, toLook.z) * Mathf.Rad2Deg;
        // Can't attack the enemy if he's not in the field of view
        if (Mathf.Abs(angle) > 20) { 
            return false;
        }

        // Can't attack while the character is still moving
        return state.move == Vector3.zero;
    }

    public Transform MoveTarget
    {
        get { return DebugTransformTarget; }
        set { DebugTransformTarget = value; }
    }
}
