using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The level picker: one entry per stored level, playable up to the highest unlocked level.
/// </summary>
public class LevelManagerUI : MonoBehaviour
{
    public Transform MainPanelTransform;
    public Transform EntriesContainer;
    public LevelEntryUI LevelEntryPrefab;

    private readonly List<LevelEntryUI> _levelEntries = new List<LevelEntryUI>();

    /// <summary>
    /// Entries look up their parts only while active, so the panel is shown before they are configured.
    /// </summary>
    public void Show()
    {
        MainPanelTransform.gameObject.SetActive(true);
        Refresh();
    }

    public void Hide()
    {
        MainPanelTransform.gameObject.SetActive(false);
    }

    /// <summary>
    /// Entries are made once and configured again on every show, so unlocks made since are seen.
    /// </summary>
    private void Refresh()
    {
        var levelModels = GameStorageManager.AllLevelsModels;
        var maxUnlockedLevel = GameStorageManager.MaxUnlockedLevel();
        for (var i = 0; i < levelModels.Count; i++)
        {
            if (i == _levelEntries.Count)
            {
                var levelEntry = Instantiate(LevelEntryPrefab, EntriesContainer);
                levelEntry.name = "LevelEntry" + (levelModels[i].Number + 1);
                levelEntry.Clicked += LevelEntry_Clicked;
                _levelEntries.Add(levelEntry);
            }
            _levelEntries[i].Configure(levelModels[i], levelModels[i].Number <= maxUnlockedLevel);
        }
    }

    /// <summary>
    /// Level number 0 is the scene "Level1", which LevelInfo reads back as level 1.
    /// </summary>
    private void LevelEntry_Clicked(LevelEntryUI levelEntry)
    {
        if (!levelEntry.CanPlay)
        {
            return;
        }
        var sceneName = Consts.Scenes.LevelScene + (levelEntry.Model.Number + 1);
        LevelPersistent.SaveLevel(sceneName, levelEntry.Model.Number);
        SceneManager.LoadScene(sceneName);
    }
}
