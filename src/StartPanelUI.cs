/*
 * Runs the start menu panel: on Start it opens level selection when LevelPersistent requests it,
 * otherwise it shows itself, then clears the request so it applies only once. Custom battle
 * requires the highest unlocked level to reach 10; it then shows an ad if one is ready and loads
 * its scene.
 */
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class StartPanelUI : MonoBehaviour
{
    public Transform MainPanelTransform;

    private LevelManagerUI _levelManagerUI;
    public LevelManagerUI LevelManagerUI
    {
        get { return _levelManagerUI ?? (_levelManagerUI = FindObjectOfType<LevelManagerUI>()); }
    }

    private bool _isLoading;

    // Use this for initialization
    void Start()
    {
        if (LevelPersistent.OpenLevelSelect)
        {
            OpenLevelSelect();
        }
        else
        {
            Show();
        }
        LevelPersistent.OpenLevelSelect = false;
    }

    public void OpenLevelSelect()
    {
        if (_isLoading)
        {
            return;
        }
        LevelManagerUI.Show();
        Hide();
    }
    public void OpenCustomBattle()
    {
        if (_isLoading)
        {
            return;
        }

        var max = GameStorageManager.MaxUnlockedLevel()+1;
        // A MaxUnlockedLevel of 9 gives 10 and unlocks; 8 gives 9 and shows the error message
        // instead.
        var isUnlocked = max >= 10; //level10

        if (isUnlocked)
        {
            // Set before loading so that further menu clicks during the scene load return early.
            _isLoading = true;
            ShowAd();
            LevelPersistent.SaveLevel(Consts.Scenes.CustomBattleLevel,-1);//set the current scene to customBattle in case of loading death screen after closing the app
            SceneManager.LoadScene(Consts.Scenes.CustomBattleLevel);
        }
        else
        {
            MessageBoxUI.ShowMessage("Unlock at least level 10 to play custom battle !",MessageTypeEnum.Error);
        }
    }

    private void ShowAd()
    {
        if (Advertisement.IsReady())
        {
            Advertisement.Show();
        }
    }

    public void Show()
    {
        MainPanelTransform.gameObject.SetActive(true);
    }

    public void Hide()
    {
        MainPanelTransform.gameObject.SetActive(false);
    }

    public void Exit()
    {
        Application.Quit();
    }
}
