/*
 * Copies the inspector layer masks into static fields during Awake, so other code can read them.
 */
using UnityEngine;

public class LayersManager : MonoBehaviour
{
    public LayerMask collisionLayers, walkable;
    public static LayerMask colLayers, walk;

    void Awake()
    {
        colLayers = collisionLayers;
        walk = walkable;
    }
}
