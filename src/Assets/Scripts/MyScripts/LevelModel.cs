/*
 * Plain data for one level: its number and whether it's unlocked.
 */
using Newtonsoft.Json;
using UnityEngine;

namespace Assets.Scripts.MyScripts
{
    public class LevelModel
    {
        public bool IsUnlocked { get; set; }

        public int Number { get; set; }
    }
}
