/*
 * Shows the stats of the unit configuration chosen in the deployment tool, gated by a toggle
 * button. Start subscribes to the toggle and to the deployment manager's tool changes, and both
 * route to RefreshStateChanged. It fills the labels and shows the panel only when the toggle is on
 * and a tool is selected; otherwise it hides the panel.
 */
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

public class DeploymentInfoUI : MonoBehaviour {

  public Text TitleText;

  public Text DamageText;
  public Text TotalHpText;
  public Text HpPerPartText;
  public Text SpeedText;
  public Text RangeText;

  public Transform MainPanel;
  public ToggleButton ToggleButton;


  private UnitDeploymentManager _unitDeploymentManager;

  public UnitDeploymentManager UnitDeploymentManager
  {
    get { return _unitDeploymentManager ?? ( _unitDeploymentManager = FindObjectOfType<UnitDeploymentManager>() ); }
  }

  private void Start( )
  {
    ToggleButton.StatusChanged += ToggleButton_StatusChanged;
    UnitDeploymentManager.ToolChanged += UnitDeploymentManager_ToolChanged;

  }

  private void UnitDeploymentManager_ToolChanged( )
  {
    RefreshStateChanged( ToggleButton.IsOn);
  }

  private void OnDestroy( )
  {
    ToggleButton.StatusChanged -= ToggleButton_StatusChanged;
  }

  private void ToggleButton_StatusChanged( ToggleButton toggle, bool isOn )
  {
    RefreshStateChanged( isOn );
  }

  public void Show()
  {
    MainPanel.gameObject.SetActive( true );
  }

  public void Hide()
  {
    MainPanel.gameObject.SetActive( false );
  }

  public void RefreshStateChanged(bool isOn)
  {
    if ( isOn && UnitDeploymentManager.SelectedTool != null )
    {
      Refresh(UnitDeploymentManager.SelectedTool.UnitConfigurationSo);
      Show( );
    }
    else
    {
      Hide();
    }
  }

  /// <summary>
  /// Unlike RefreshStateChanged, this does nothing at all when the toggle is off, so the panel
  /// stays as it is.
  /// </summary>
  public void ShowAndRefresh(UnitConfigurationEntrySO configurationEntrySo= null)
  {
    if ( ToggleButton.IsOn )
    {
      Show();
      Refresh( configurationEntrySo );
    }
  }

  public void Refresh(UnitConfigurationEntrySO configurationEntrySo = null )
  {
    if ( configurationEntrySo != null )
    {
      // Invariant culture keeps number formatting the same on every locale.
      TitleText.text    = configurationEntrySo.Name.ToString(CultureInfo.InvariantCulture);
      DamageText.text   = configurationEntrySo.Damage.ToString( CultureInfo.InvariantCulture );
      SpeedText.text    = configurationEntrySo.Speed.ToString( CultureInfo.InvariantCulture );
      TotalHpText.text  = configurationEntrySo.TotalHealth.ToString( CultureInfo.InvariantCulture );
      HpPerPartText.text= configurationEntrySo.HealthPerPart.ToString( CultureInfo.InvariantCulture );
      SpeedText.text    = configurationEntrySo.Speed.ToString( CultureInfo.InvariantCulture );
      // A range of zero or less is shown as the text NaN instead of a number.
      RangeText.text    = configurationEntrySo.Range > 0 ? configurationEntrySo.Range.ToString( CultureInfo.InvariantCulture ) : "NaN";
    }
    else
    {
      // With no entry, every label is cleared through one chained assignment of the empty string.
      TitleText.text = DamageText.text = TotalHpText.text = HpPerPartText.text = SpeedText.text = RangeText.text = string.Empty;
    }
  }

}
