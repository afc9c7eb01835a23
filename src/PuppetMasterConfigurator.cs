/*
 * Applies fixed muscle and pinning settings to a PuppetMaster on the same GameObject in Start,
 * unless AutocConfigure is cleared. The values are private fields, so Unity does not serialize
 * them and they can't be tuned per instance; pinDistanceFalloff stays at its default of zero.
 */
using RootMotion.Dynamics;
using UnityEngine;

public class PuppetMasterConfigurator : MonoBehaviour
{
    private float _mappingWeight = 1;
    private float _pinWeight = 0.7f;
    private float _muscleWeight = 1;
    private float _muscleSpring = 150;
    private float _muscleDamper = 25;
    private float _pinPow = 4;
    private float _pinDistanceFalloff;
    public bool AutocConfigure = true;

    private void Start()
    {
        if (!AutocConfigure) return;

        var puppetMaster = GetComponent<PuppetMaster>();
        // Without a PuppetMaster on this object, nothing is configured and no error is raised.
        if (puppetMaster)
        {
            Configure(puppetMaster);
        }
    }

    private void Configure(PuppetMaster puppetMaster)
    {
        puppetMaster.mappingWeight = _mappingWeight;
        puppetMaster.pinWeight = _pinWeight;
        puppetMaster.muscleWeight = _muscleWeight;
        puppetMaster.muscleSpring = _muscleSpring;
        puppetMaster.muscleDamper = _muscleDamper;
        puppetMaster.pinPow = _pinPow;
        puppetMaster.pinDistanceFalloff = _pinDistanceFalloff;

    }

}
