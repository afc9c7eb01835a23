using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The configuration of every unit type.
/// </summary>
public class UnitConfigurationListSO : ScriptableObject
{
    public List<UnitConfigurationEntrySO> UnitsConfigurations = new List<UnitConfigurationEntrySO>();
}
