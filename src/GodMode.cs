/*
 * Unlocks every stored level by setting IsUnlocked on each model, then assigning the same list
 * back to GameStorageManager.AllLevelsModels.
 */
using Assets.Scripts.MyScripts;
using UnityEngine;

public class GodMode
{
	public static void UnlockAllLevels()
	{
		var levelsModels = GameStorageManager.AllLevelsModels;
		levelsModels.ForEach(x => x.IsUnlocked = true);
		GameStorageManager.AllLevelsModels = levelsModels;
	}
}
