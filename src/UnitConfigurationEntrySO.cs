using UnityEngine;

/// <summary>
/// Stats of one unit type and the level from which it may be placed.
/// </summary>
public class UnitConfigurationEntrySO : ScriptableObject
{
    public UnitTypeEnum UnitType;
    public string Name;
    public int Damage;
    public float Speed;
    public int TotalHealth;
    public int HealthPerPart;
    public float Range;
    public int AvailableFromLevel;
}
