/*
 * Value type grouping a 3D move input, 2D mouse input and jump flag.
 */
using UnityEngine;

public struct PlayerInput
{
    public Vector3 MoveInput;
    public Vector2 MouseInput;
    public bool JumpInput;
}
