/*
 * Switches between two groups of UI objects when the game manager reports a state change.
 * Deployment activates one list and deactivates the other, and battle does the reverse.
 * StartBattle only asks the game manager to try the transition; the UI itself changes only from
 * the state event.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIMasterControl : MonoBehaviour{

  private GameManager _gameManager;
  public List<Transform> DeploymentGuiTransforms;
  public List<Transform> BattleGuiTransforms;

  public GameManager GameManager
  {
    get
    {
      return _gameManager ?? ( _gameManager = FindObjectOfType<GameManager>() );
    }
  }

  private void Start()
  {
    GameManager.GameStateChanged += GameManager_GameStateChanged;
  }

  private void GameManager_GameStateChanged( GameStateEnum gameState )
  {
    switch ( gameState )
    {
      case GameStateEnum.Deployment:
        ShowDeploymenUI();
        break;
      case GameStateEnum.Battle:
        ShowBattleUI();
        break;
      default:
        // Any state other than these two throws from inside the event handler.
        throw new ArgumentOutOfRangeException( "gameState", gameState, null );
    }
  }

  public void ShowDeploymenUI()
  {
    DeploymentGuiTransforms.ForEach( x => x.gameObject.SetActive( true ) );
    BattleGuiTransforms.ForEach( x => x.gameObject.SetActive( false ) );
  }

  public void ShowBattleUI()
  {
    DeploymentGuiTransforms.ForEach( x => x.gameObject.SetActive( false ) );
    BattleGuiTransforms.ForEach( x => x.gameObject.SetActive( true ) );
  }

  public void StartBattle( )
  {
    GameManager.TryStartBattle();
  }
}
