/*
 * At Start, attaches a health component to every collider under this object and gives each one the
 * per-part health from the configuration for this unit's type. Each part is then sorted into a
 * body-part slot by its transform name. After that, the upper-arm and thigh muscle chains are
 * linked so each part points to the part below it. Damage and destruction events from every part
 * are raised again here, with this manager as the sender. The health components must exist before
 * the chains are linked, because linking reads them back with GetComponent.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using RootMotion.Dynamics;
using UnityEngine;

public class RagdollManager : MonoBehaviour
{
    public event Action<RagdollManager, ElementHealth, int> TakeDamage;
    public event Action<RagdollManager, ElementHealth> ElementDestroyed;
    private PuppetMaster _puppetMaster;
    public PuppetMaster PuppetMaster => _puppetMaster ?? (_puppetMaster = GetComponent<PuppetMaster>());
  
    /// <summary>
    /// The colliders are searched again on every access, including inactive children, so each read
    /// builds a new list.
    /// </summary>
    public List<Collider> Colliders => GetComponentsInChildren<Collider>(true).ToList();
    private List<WeaponScript> _weaponScripts;
    /// <summary>
    /// Searches from the root of the hierarchy, so it also finds weapons outside this object. The
    /// list is cached on first access, so weapons added later are not included.
    /// </summary>
    public List<WeaponScript> WeaponScripts => _weaponScripts ?? (_weaponScripts = transform.root.GetComponentsInChildren<WeaponScript>(true).ToList());
    private UnitDeploymentManager _deploymentManager;
    /// <summary>
    /// Filled by AddHealthComponentToCollider, one entry per collider found at Start.
    /// </summary>
    public List<ElementHealth> ElementHealths = new List<ElementHealth>();

    public UnitDeploymentManager UnitDeploymentManager => _deploymentManager ?? (_deploymentManager = FindObjectOfType<UnitDeploymentManager>());
    private UnitBase _unitBase;
    public UnitBase UnitBase => _unitBase ?? (_unitBase = transform.root.GetComponentInChildren<UnitBase>());

    /// <summary>
    /// These slots are set by AssignElementsTypes. A slot stays null if no transform name matched
    /// it, and a later match overwrites an earlier one.
    /// </summary>
    [HideInInspector] public ElementHealth Head;
	[HideInInspector] public ElementHealth HandR;
	[HideInInspector] public ElementHealth HandL;
	[HideInInspector] public ElementHealth ForeArmR;
	[HideInInspector] public ElementHealth ForeArmL;
	[HideInInspector] public ElementHealth UpperArmL;
	[HideInInspector] public ElementHealth UpperArmR;
	[HideInInspector] public ElementHealth Spine;
	[HideInInspector] public ElementHealth Pelvis;
	[HideInInspector] public ElementHealth ThighL;
	[HideInInspector] public ElementHealth ThighR;
	[HideInInspector] public ElementHealth CalfR;
	[HideInInspector] public ElementHealth CalfL;
	[HideInInspector] public ElementHealth FootR;
	[HideInInspector] public ElementHealth FootL;

	// Start is called before the first frame update
	void Start()
    {
        // This must run first: ConfigureRagdoll fetches the ElementHealth components that this
        // call adds.
        AddHealthToAllColliders();
        ConfigureRagdoll();      
    }

	private void ConfigureRagdoll()
	{
		var muscles = PuppetMaster.muscles.ToList();
		// The match ignores case and takes both sides. A missing limb only logs a warning, and
		// linking still goes ahead with whatever was found.
		var arms = muscles.Where(x => x.transform.name.ToLower().Contains("upperarm")).ToList();
		var legs = muscles.Where(x => x.transform.name.ToLower().Contains("thigh")).ToList();
		if (arms.Count < 2)
			Debug.LogWarning("Warning ! Cannot find arms");
		if (legs.Count < 2)
			Debug.LogWarning("Warning ! Cannot find legs");

		arms.ForEach(x =>
		{
			ConnectElementHealths(x, muscles);
		});

		legs.ForEach(x =>
		{
			ConnectElementHealths(x, muscles);
		});
	}

	/// <summary>
	/// Links each part of the chain that starts at this muscle to the next part down, so a destroyed
	/// part disconnects the ones below it.
	/// </summary>
	private void ConnectElementHealths(Muscle muscle, List<Muscle> muscles)
	{
		// Example: for upperarm, forearm and hand, the upper arm points to the forearm and the
		// forearm to the hand. The last part in the chain is left unchanged.
		var chain = new List<Muscle> { muscle };
		chain.AddRange(GetMusclesRecursive(muscle, muscles));
		for (var i = 0; i < chain.Count - 1; i++)
		{
			chain[i].transform.GetComponent<ElementHealth>().ConnectedElementHealth = chain[i + 1].transform.GetComponent<ElementHealth>();
		}
	}

	/// <summary>
	/// Func for assigning elements to known body parts
	/// </summary>
	/// <param name="elementHealth"></param>
	private void AssignElementsTypes(ElementHealth elementHealth)
	{
		// Every check runs, with no else. A name that matches several patterns fills each matching
		// slot, and the last match decides BodyPartTypeType.
		var found = false;
		//assign elements so far
		if (elementHealth.transform.name.ToLower().Contains("head"))
		{
			elementHealth.BodyPartTypeType = BodyPartTypeEnum.Head;
			Head = elementHealth;
			found = true;
		}
		if (elementHealth.transform.name.ToLower().Contains("b_l_hand"))
		{
			elementHealth.BodyPartTypeType = BodyPartTypeEnum.HandL;
			HandL = elementHealth;
			found = true;
		}
		if (elementHealth.transform.name.ToLower().Contains("b_r_hand"))
		{
			elementHealth.BodyPartTypeType = BodyPartTypeEnum.HandR;
			HandR = elementHealth;
			found = true;
		}
		if (elementHealth.transform.name.ToLower().Contains("b_l_forearm"))
		{
			elementHealth.BodyPartTypeType = BodyPartTypeEnum.ForeArmL;
			ForeArmL = elementHealth;
			found = true;
		}
		if (elementHealth.transform.name.ToLower().Contains("b_r_forearm"))
		{
			elementHealth.BodyPartTypeType = BodyPartTypeEnum.ForeArmR;
			ForeArmR = elementHealth;
			found = true;
		}
		if (elementHealth.transform.name.ToLower().Contains("b_l_upperarm"))
		{
			elementHealth.BodyPartTypeType = BodyPartTypeEnum.UpperArmL;
			UpperArmL = elementHealth;
			found = true;
		}
		if (elementHealth.transform.name.ToLower().Contains("b_r_upperarm"))
		{
			elementHealth.BodyPartTypeType = BodyPartTypeEnum.UpperArmR;
			UpperArmR = elementHealth;
			found = true;
		}
		if (elementHealth.transform.name.ToLower().Contains("spine"))
		{
			elementHealth.BodyPartTypeType = BodyPartTypeEnum.Spine;
			Spine = elementHealth;
			found = true;
		}
		if (elementHealth.transform.name.ToLower().Contains("pelvis"))
		{
			elementHealth.BodyPartTypeType = BodyPartTypeEnum.Pelvis;
			Pelvis = elementHealth;
			found = true;
		}
		if (elementHealth.transform.name.ToLower().Contains("b_l_thigh"))
		{
			elementHealth.BodyPartTypeType = BodyPartTypeEnum.ThighL;
			ThighL = elementHealth;
			found = true;
		}
		if (elementHealth.transform.name.ToLower().Contains("b_r_thigh"))
		{
			elementHealth.BodyPartTypeType = BodyPartTypeEnum.ThighR;
			ThighR = elementHealth;
			found = true;
		}
		if (elementHealth.transform.name.ToLower().Contains("b_r_calf"))
		{
			elementHealth.BodyPartTypeType = BodyPartTypeEnum.CalfR;
			CalfR = elementHealth;
			found = true;
		}
		if (elementHealth.transform.name.ToLower().Contains("b_l_calf"))
		{
			elementHealth.BodyPartTypeType = BodyPartTypeEnum.CalfL;
			CalfL = elementHealth;
			found = true;
		}
		if (elementHealth.transform.name.ToLower().Contains("b_r_foot"))
		{
			elementHealth.BodyPartTypeType = BodyPartTypeEnum.FootR;
			FootR = elementHealth;
			found = true;
		}
		if (elementHealth.transform.name.ToLower().Contains("b_l_foot"))
		{
			elementHealth.BodyPartTypeType = BodyPartTypeEnum.FootL;
			FootL = elementHealth;
			found = true;
		}

		// An unmatched part keeps its health and events but gets no type or slot.
		if (!found) //if not inside of element list then log
		{
			Debug.Log("No math for searching element " + elementHealth.transform.name);
		}


	}

	/// <summary>
	/// Returns the muscles below this one, from the top of the chain down. Example: for an upper
	/// arm it returns the forearm, then the hand. The result is empty when no joint connects to
	/// this muscle's rigidbody.
	/// </summary>
	List<Muscle> GetMusclesRecursive(Muscle muscle, List<Muscle> allMuscles)
	{
		var listRet = new List<Muscle>();
		// The next muscle is the first one whose joint is attached to this muscle's rigidbody, so
		// only one branch is followed when several muscles are attached.
		var nextMuscle = allMuscles.FirstOrDefault(x => x.joint.connectedBody == muscle.transform.GetComponent<Rigidbody>());
		if (nextMuscle != null)
		{
			listRet.Add(nextMuscle);
			listRet.AddRange(GetMusclesRecursive(nextMuscle, allMuscles));
		}

		return listRet;
	}

	private void AddHealthToAllColliders()
    {
        // Looks up the configuration for this unit's type. If none matches, the result is null.
        var configuration = UnitDeploymentManager.UnitConfigurationListSo.UnitsConfigurations.FirstOrDefault(x => x.UnitType == UnitBase.UnitType);
        Colliders.ForEach(x =>
        {
            // With no matching configuration, each part gets 50 health.
            AddHealthComponentToCollider(x, configuration?.HealthPerPart ?? 50);
        });
    }

    private void AddHealthComponentToCollider(Collider col, int health)
    {
        var elementHealth = col.gameObject.AddComponent<ElementHealth>();
        elementHealth.Configure(health);
        ElementHealths.Add(elementHealth);
        // The events are subscribed here, so each part's damage and destruction reach this
        // manager's own events.
        elementHealth.TakeDamage += ElementHealth_TakeDamage;
        elementHealth.ElementDestoyed += ElementHealth_ElementDestoyed;
        AssignElementsTypes(elementHealth);
    }

    /// <summary>
    /// Turns off collisions between each weapon collider and every ragdoll and character collider.
    /// For 2 weapon colliders, 10 ragdoll colliders and 3 character colliders, that makes 26
    /// IgnoreCollision calls.
    /// </summary>
    public void ConfigureWeaponIgnoreColliders(List<Collider> ragdollColliders, List<Collider> weaponColliders, List<Collider> characterColliders)
    {
        weaponColliders.ForEach(x =>
        {
            ragdollColliders.ForEach(w => Physics.IgnoreCollision(w, x));
            characterColliders.ForEach(c => Physics.IgnoreCollision(c, x));
        });
    }

    private void ElementHealth_ElementDestoyed(ElementHealth elementHealth)
    {
        // Nothing happens when no listener is subscribed.
        ElementDestroyed?.Invoke(this, elementHealth);
    }

    private void ElementHealth_TakeDamage(ElementHealth elementHealth, int damage)
    {
        TakeDamage?.Invoke(this, elementHealth, damage);
    }


}
