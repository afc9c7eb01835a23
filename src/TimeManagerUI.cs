/*
 * Lets the player pick a game speed from an ordered list of time multipliers and writes it to the
 * ConstTimeScale component. The list runs from the fastest step at index 0 to a 0.0 pause step at
 * the end. Speeding up therefore moves toward lower indices, and slowing down toward higher ones.
 * SwitchToStep applies a step, updates the speed label and refreshes button states. The panel
 * starts hidden and appears when the game enters battle.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public class TimeManagerUI : MonoBehaviour {

  public Sprite PlaySprite;
  public Sprite PauseSprite;

  public Image PausePlayeImage;
  public Button    SpeedUpButton;
  public Button    SpeedDownButton;

  public Text     SpeedText;
  public List<TimeStep> TimeSteps = new List<TimeStep>
  {
    new TimeStep {TimeMultiplier = 1},
    new TimeStep {TimeMultiplier = 0.75f},
    new TimeStep {TimeMultiplier = 0.5f},
    new TimeStep {TimeMultiplier = 0.25f},
    new TimeStep {TimeMultiplier = 0.1f},
    new TimeStep {TimeMultiplier = 0.0f}
  };

  public Transform MainPanel;

  public ConstTimeScale ConstTimeScale { get
  {
    return _constTimeScale ?? (_constTimeScale = FindObjectOfType<ConstTimeScale>());
  } }

  public GameManager GameManager {
    get
    {
      return _gameManager ?? ( _gameManager = FindObjectOfType<GameManager>() );
    }
  }

  private ConstTimeScale _constTimeScale;
  private GameManager _gameManager;
  private TimeStep _currenTimeStep;


  public bool IsPaused
  {
    get { return Math.Abs( _currenTimeStep.TimeMultiplier ) < float.Epsilon ; }
  }

  private void Start()
  {
    // Requires a step with multiplier 1; First throws if there is none.
    _currenTimeStep = TimeSteps.First( x => Math.Abs(x.TimeMultiplier - 1.0f) < float.Epsilon );
    SwitchToStep( _currenTimeStep );
    Hide();
    GameManager.GameStateChanged += GameManager_GameStateChanged;
  }

  void GameManager_GameStateChanged( GameStateEnum state )
  {
    if(state == GameStateEnum.Battle)
      Show();
  }

  private void Refresh(  )
  {
    SpeedUpButton.interactable   = CanSwitchToNext( _currenTimeStep );
    SpeedDownButton.interactable = CanSwitchToPrev( _currenTimeStep );
    PausePlayeImage.sprite = IsPaused ? PlaySprite : PauseSprite;
  }


  public void SwitchToNext()
  {
    var curIndex = TimeSteps.IndexOf( _currenTimeStep );
    // The pre-decrement moves one index toward faster speeds; for example, from 0.5 at index 2 to
    // 0.75 at index 1.
    var nextStep = TimeSteps[--curIndex];
    SwitchToStep( nextStep );
    Refresh();
  }

  public void SwitchToPrev()
  {
    var curindex = TimeSteps.IndexOf( _currenTimeStep );
    var nextStep = TimeSteps[++curindex];
    SwitchToStep( nextStep );
    Refresh();
  }

  public void TogglePlayPause()
  {
    if(IsPaused)
      Play();
    else
      Pause();
  }

  public void Pause()
  {
    var timeStep = TimeSteps.First( x => Math.Abs( x.TimeMultiplier ) < float.Epsilon );
    SwitchToStep( timeStep );
  }

  public void Play()
  {
    var timeStep = TimeSteps.First( x => Math.Abs( x.TimeMultiplier - 1.0f ) < float.Epsilon );
    SwitchToStep( timeStep );
  }

  public bool CanSwitchToNext( TimeStep timeStep )
  {
    // Probes the lower neighbour by indexing and turns the out-of-range exception into false, so
    // speed-up is disabled on the first step.
    try
    {
      var curIndex = TimeSteps.IndexOf( _currenTimeStep );
      var nextStep = TimeSteps[--curIndex];
      return true;
    }
    catch ( Exception ex)
    {

      return false;
    }
  }

  public bool CanSwitchToPrev( TimeStep timeStep )
  {
    // Uses the same probe one index higher, so slowing down is disabled on the final pause step.
    try
    {
      var curIndex = TimeSteps.IndexOf( _currenTimeStep );
      var nextStep = TimeSteps[++curIndex];
      return true;
    }
    catch ( Exception ex )
    {

      return false;
    }
  }

  public void SwitchToStep(TimeStep timeStep)
  {
    ConstTimeScale.TimeScale = timeStep.TimeMultiplier;
    if(timeStep.TimeMultiplier>0)
      SpeedText.text   = string.Format( "Time {0}", ConstTimeScale.TimeScale.ToString( "#.00" ) );
    else
      SpeedText.text   = "Pause";
    _currenTimeStep = timeStep;
    Refresh();
  }

  public void Show()
  {
    MainPanel.gameObject.SetActive( true );
  }

  public void Hide()
  {
    MainPanel.gameObject.SetActive( false );
  }
}

public class TimeStep
{
  /// <summary>
  /// Speed factor applied as the time scale; zero means paused.
  /// </summary>
  public float TimeMultiplier;
}
