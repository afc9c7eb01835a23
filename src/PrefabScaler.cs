using UnityEngine;

/// <summary>
/// Костыль для масштабирования префабов,
/// который генерируется в 3Dmax
/// </summary>
public class PrefabScaler : MonoBehaviour{
    
    /// <summary>
    /// Left at zero, spawned copies get zero scale and vanish.
    /// </summary>
    public Vector3 Scale;
}
