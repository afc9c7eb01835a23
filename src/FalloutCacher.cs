using UnityEngine;

/// <summary>
/// Кост заглушка для попадании в этот блок все унитарные будут умирать
/// </summary>
public class FalloutCacher :MonoBehaviour {

    /// <summary>
    /// OnTriggerEnter needs a trigger collider here and a Rigidbody on one side.
    /// </summary>
    private void OnTriggerEnter(Collider other) {
        var e = other.GetComponent<ElementHealth>();
        if (e != null) {
            // Damage large enough to destroy any element.
            e.Hit(999999);
        }
    }
}
