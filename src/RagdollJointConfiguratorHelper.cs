/*
 * Retries each frame until its parent has a ConfigurableJoint. It then locks that joint's three
 * angular axes and welds this object to the parent's Rigidbody with a new FixedJoint, after which
 * Update does nothing.
 */
using UnityEngine;

public class RagdollJointConfiguratorHelper : MonoBehaviour
{
    private bool _isConfigured;

    void Update()
    {
        if (_isConfigured)
            return;
        _isConfigured = ConfigureJoint();
    }

    bool ConfigureJoint()
    {
        var parent = transform.parent;
        if (parent == null)
            return false;
        var componentInParent = parent.GetComponent<ConfigurableJoint>();
        if (componentInParent == null)
            return false;
        
        componentInParent.angularXMotion = ConfigurableJointMotion.Locked;
        componentInParent.angularYMotion = ConfigurableJointMotion.Locked;
        componentInParent.angularZMotion = ConfigurableJointMotion.Locked;

        // This runs only once, because a true result sets _isConfigured and stops further calls.
        var fixedJoint = gameObject.AddComponent<FixedJoint>();
        fixedJoint.connectedBody = componentInParent.GetComponent<Rigidbody>();
        return true;
    }
}
