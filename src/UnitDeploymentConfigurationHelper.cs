/*
 * For each unit entry, it copies the availability level and configuration from the first matching
 * entry in the configuration list, sets whether placement is allowed, and refreshes the entry.
 * Entries with no matching unit type only log a warning.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class UnitDeploymentConfigurationHelper
{
    public UnitDeploymentConfigurationHelper()
    { }

    public static void Configure(List<UnitEntryUI> entryUis, 
        LevelConfiguration configuration, 
        UnitConfigurationListSO configurationListSo, 
        int level,
        int maxUnlockedLevel,
        bool forceUnitAvailiable)
    {
        entryUis.ForEach(x =>
        {
            var unitConfigurationEntrySO = configurationListSo.UnitsConfigurations.FirstOrDefault(a => a.UnitType == x.UnitType);
            if (unitConfigurationEntrySO != null)
            {
                x.AvialiableFrom = unitConfigurationEntrySO.AvailableFromLevel;

                // For example, with AvailableFromLevel 5, placement is allowed on level 5 or
                // later, when forced, or when both sides may be placed and maxUnlockedLevel is at
                // least 4.
                x.AllowPlacement = (configuration.AllowPlaceUnitsBothSides && maxUnlockedLevel + 1 >= unitConfigurationEntrySO.AvailableFromLevel) || level >= unitConfigurationEntrySO.AvailableFromLevel || forceUnitAvailiable;
                x.UnitConfigurationSo = unitConfigurationEntrySO;
                x.RefreshAllowPlacement();
            }
            else
            {
                Debug.LogWarningFormat("No UnitConfigurationListSO for {0}", x.UnitType);
            }
        });
    }
}
