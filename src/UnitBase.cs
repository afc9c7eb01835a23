using System.Linq;
using UnityEngine;

/// <summary>
/// Root of a unit: its type, its parts and health, and the search for the nearest enemy. Every hit on
/// one of its parts also lowers the unit's total health.
/// </summary>
public class UnitBase : MonoBehaviour
{
    public UnitTypeEnum UnitType;

    private UnitMark _unitMark;
    private Health _health;
    private RagdollManager _ragdollManager;
    private Collider _collider;
    private GameManager _gameManager;
    private UnitDeploymentManager _unitDeploymentManager;
    private UnitConfigurationEntrySO _unitConfigurationEntrySo;

    public UnitMark UnitMark
    {
        get { return _unitMark ?? (_unitMark = GetComponent<UnitMark>()); }
    }

    public Health Health
    {
        get { return _health ?? (_health = GetComponent<Health>()); }
    }

    public RagdollManager RagdollManager
    {
        get { return _ragdollManager ?? (_ragdollManager = GetComponentInChildren<RagdollManager>()); }
    }

    /// <summary>
    /// The unit's character collider.
    /// </summary>
    public Collider Collider
    {
        get { return _collider ?? (_collider = GetComponent<CharacterController>()); }
    }

    public GameManager GameManager
    {
        get { return _gameManager ?? (_gameManager = FindObjectOfType<GameManager>()); }
    }

    public UnitDeploymentManager UnitDeploymentManager
    {
        get { return _unitDeploymentManager ?? (_unitDeploymentManager = FindObjectOfType<UnitDeploymentManager>()); }
    }

    /// <summary>
    /// The configuration entry with this unit's type, or null when there is none.
    /// </summary>
    public UnitConfigurationEntrySO UnitConfigurationEntrySo
    {
        get
        {
            return _unitConfigurationEntrySo ?? (_unitConfigurationEntrySo =
                UnitDeploymentManager.UnitConfigurationListSo.UnitsConfigurations.FirstOrDefault(x => x.UnitType == UnitType));
        }
    }

    public bool IsAlive
    {
        get { return Health.Alive; }
    }

    private void Start()
    {
        if (UnitConfigurationEntrySo != null)
        {
            Health.StartHp = UnitConfigurationEntrySo.TotalHealth;
        }
        RagdollManager.TakeDamage += RagdollManager_TakeDamage;
    }

    private void RagdollManager_TakeDamage(RagdollManager ragdollManager, ElementHealth elementHealth, int damage)
    {
        Health.ApplyDamage(damage);
    }

    /// <summary>
    /// The nearest living unit of another side, or null when none is left.
    /// </summary>
    public UnitMark GetClosestEnemy()
    {
        return GameManager.UnitManager.GetAllUnits()
            .Where(x => x.Side != UnitMark.Side && x.UnitBase.IsAlive)
            .OrderBy(x => Vector3.Distance(transform.position, x.transform.position))
            .FirstOrDefault();
    }
}
