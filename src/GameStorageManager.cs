/*
 * Stores the lock state of all 52 levels as a JSON list under one PlayerPrefs key. Every read of
 * AllLevelsModels deserializes a new list, so callers change that list and assign it back to save
 * it. Data that is missing, cannot be parsed or has the wrong length is replaced by a newly
 * generated all-locked list, which is also written back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.MyScripts;
using Newtonsoft.Json;
using UnityEngine;

public class GameStorageManager
{
    public const int LevelCount = 52;

    public static List<LevelModel> AllLevelsModels
    {
        get
        {
            var jsonString = PlayerPrefs.GetString(Consts.PlayerPrefs.LevelsKey);
            try
            {
                if (string.IsNullOrEmpty(jsonString))
                    throw new ArgumentException();

                var levelModels = JsonConvert.DeserializeObject<List<LevelModel>>(jsonString);
                // A stored list of any other length, for example 50 entries, is discarded and
                // regenerated, and its unlock flags are lost.
                if (levelModels.Count != LevelCount)
                    throw new ArgumentException();

                return levelModels;
            }
            catch (Exception)
            {
                return AllLevelsModels = GenerateLevelModels();
            }
        }
        set
        {
            var jsonString = JsonConvert.SerializeObject(value);
            PlayerPrefs.SetString(Consts.PlayerPrefs.LevelsKey, jsonString);
        }
    }

    public static void UnlockLevel(int level)
    {
        var allLevelsModels = AllLevelsModels;
        var levelModel = allLevelsModels.FirstOrDefault(x => x.Number == level);
        if (levelModel == null)
        {
            Debug.Log("Cannot find model to unlock " + level);
            return;
        }
        levelModel.IsUnlocked = true;
        // Assigning the list back writes the change to PlayerPrefs; changing the list alone would
        // be lost on the next read.
        AllLevelsModels = allLevelsModels;
    }

    public static int MaxUnlockedLevel()
    {
        var allLevelsModels = AllLevelsModels;
        if (allLevelsModels.Any(x => x.IsUnlocked))
            return allLevelsModels.Where(x => x.IsUnlocked).Max(x => x.Number);

        return 0;
    }
    
    public static bool IsLevelUnlocked(int level)
    {
        var allLevelsModels = AllLevelsModels;
        var levelModel = allLevelsModels.FirstOrDefault(x => x.Number == level);
        return levelModel != null && levelModel.IsUnlocked;
    }

    static List<LevelModel> GenerateLevelModels()
    {
        var list = new List<LevelModel>();
        // Level numbers run from 0 to 51, so level 0 is a real entry.
        for (var i = 0; i < LevelCount; i++)
        {
            var levelModel = new LevelModel
            {
                IsUnlocked = false,
                Number = i
            };

            list.Add(levelModel);
        }
        return list;
    }
}
