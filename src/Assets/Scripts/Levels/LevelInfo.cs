/*
 * Derives the current level number from the active scene's name, or returns -1 when the name lacks
 * "level".
 */
using UnityEngine.SceneManagement;

namespace Assets.Scripts.Levels
{
    public class LevelInfo
    {
        public static int GetCurrentLevel()
        {
            var scene = SceneManager.GetActiveScene();
            var currSceneName = scene.name;
            currSceneName = currSceneName.ToLower();
            if (currSceneName.Contains("level"))
            {
                // For example, "Level12" is lowercased to "level12", which becomes "12" and parses
                // to 12.
                currSceneName = currSceneName.Replace("level", string.Empty);
                return int.Parse(currSceneName);
            }
            return -1;
        }
    }
}
