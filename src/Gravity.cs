/*
 * Every frame, turns this object so its up axis points straight away from the planet's center.
 */
using UnityEngine;

public class Gravity : MonoBehaviour
{
    [SerializeField]
    private Transform planet;

    private void Update()
    {
        Vector3 gravityUp = (transform.position - planet.position).normalized;

        GetComponent<PlayerMachine>().RotateGravity(gravityUp);
        // Applying the delta before the current rotation keeps the heading while only the up axis
        // changes.
        transform.rotation = Quaternion.FromToRotation(transform.up, gravityUp) * transform.rotation;
    }

}
