/*
 * Declares a readable and settable Transform move target that implementers must expose.
 */
using UnityEngine;

public interface IDriverAI
{
     Transform MoveTarget { get; set; }
}
