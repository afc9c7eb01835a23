/*
 * Value type recording one collision: sphere, collision type, GameObject, contact point and
 * normal.
 */
using UnityEngine;

public struct SuperCollision
{
    public CollisionSphere collisionSphere;
    public SuperCollisionType superCollisionType;
    public GameObject gameObject;
    public Vector3 point;
    public Vector3 normal;
}
