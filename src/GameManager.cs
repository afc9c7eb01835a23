/*
 * Holds the match state and controls the move from deployment to battle. Its four manager
 * references are found on first use and then cached. Awake shows the deployment UI. TryStartBattle
 * checks the level's placement rule and, if the rule is met, sets GameState, whose setter raises
 * GameStateChanged so that listeners such as the collision ignorer can react.
 */
using System;
using UnityEngine;

public class GameManager : MonoBehaviour
{
    private UnitManager _unitManager;
    private LevelConfiguration _levelConfiguration;
    private UIMasterControl _uiMasterControl;
    private UnitDeploymentManager _unitDeploymentManager;

    private GameStateEnum _gameState;

    public UnitManager UnitManager
    {
        get { return _unitManager ?? (_unitManager = FindObjectOfType<UnitManager>()); }
    }

    public LevelConfiguration LevelConfiguration
    {
        get { return _levelConfiguration ?? (_levelConfiguration = FindObjectOfType<LevelConfiguration>()); }
    }

    public UIMasterControl UIMasterControl
    {
        get { return _uiMasterControl ?? (_uiMasterControl = FindObjectOfType<UIMasterControl>()); }
    }

    public UnitDeploymentManager UnitDeploymentManager
    {
        get { return _unitDeploymentManager ?? (_unitDeploymentManager = FindObjectOfType<UnitDeploymentManager>()); }
    }

    public GameStateEnum GameState
    {
        get { return _gameState; }
        // The setter is private, so only this class changes the state. The event fires on every
        // assignment, even one that repeats the current value.
        private set
        {
            _gameState = value;
            if (GameStateChanged != null)
                GameStateChanged(value);
        }
    }

    public event Action<GameStateEnum> GameStateChanged;

    void Awake()
    {
        UIMasterControl.ShowDeploymenUI();
    }

    public void TryStartBattle()
    {
        // When both sides may be placed, side 1 (blue) and side 2 (red) each need at least one
        // unit. Otherwise only the count of placed units from side 1's cash manager matters.
        if (LevelConfiguration.AllowPlaceUnitsBothSides)
        {
            var unitsBlue = UnitManager.GetUnitFromSide(1);
            var unitsRed = UnitManager.GetUnitFromSide(2);
            if (unitsBlue.Count == 0)
            {
                MessageBoxUI.ShowMessage("Place at least one blue team unit to start battle !", MessageTypeEnum.Warning);
                return;
            }
            if (unitsRed.Count == 0)
            {
                MessageBoxUI.ShowMessage("Place at least one red team unit to start battle !", MessageTypeEnum.Warning);
                return;
            }
            GameState = GameStateEnum.Battle;

        }
        else
        {
            if (UnitDeploymentManager.GetCashManager(1).UnitsPlaced > 0)
                GameState = GameStateEnum.Battle;
            else
            {
                MessageBoxUI.ShowMessage("You must place at least one unit !", MessageTypeEnum.Warning);
            }
        }
       

    }
}
