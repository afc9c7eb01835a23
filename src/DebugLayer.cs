using UnityEngine;

public class DebugLayer : MonoBehaviour
{
    /// <summary>
    /// Copies the object's layer every frame so it can be watched in the Inspector.
    /// </summary>
    public int DbgLayer;
    // Update is called once per frame
    void Update () {
        DbgLayer = gameObject.layer;
    }
}
