/*
 * An arrow that, if CanBePinned, sticks into any body part it hits by dropping its physics and
 * parenting itself to that part, then continues to the base damage and delayed destruction.
 */
using UnityEngine;

public class ProjectileArrow : ProjectileScript
{
    public bool CanBePinned;

    public bool DebugIsPinned;


    protected override void OnCollisionEnter(Collision collision)
    {
        var elementHealth = collision.transform.GetComponent<ElementHealth>();

        if (CanBePinned && elementHealth)
        {
            Pin(collision.transform);
        }
        base.OnCollisionEnter(collision);
    }

    private void Pin(Transform pinTo)
    {
        DebugIsPinned = true;
        // With its Rigidbody and colliders gone, the arrow gets no further contacts and moves with
        // its new parent.
        Destroy(Rigidbody);
        Colliders.ForEach(Destroy);
        transform.SetParent(pinTo);
    }


}
