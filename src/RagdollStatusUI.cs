/*
 * Shows the per-body-part health of the unit selected during battle as a colored body schema, plus
 * its total HP. After a part image is clicked, it also shows that part's current and maximum
 * health. Selection and deselection events from the unit manager swap which unit's damage event it
 * listens to, so the display redraws whenever the selected unit takes damage. A toggle button
 * hides both panels; turning it back on shows the schema if a unit is selected, and otherwise the
 * select-unit prompt.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class RagdollStatusUI : MonoBehaviour {

  public Text               HpText;
  public Text               TitleText;
  public Text HealthPerPartText;

  public Image              Head;
  public Image              Spine;
  public Image              Pelvis;
  public Image              ThighR;
  public Image              ThighL;
  public Image              CalfR;
  public Image              CalfL;
  public Image              FootR;
  public Image              FootL;
  public Image              UpperArmR;
  public Image              ForeArmR;
  public Image              HandR;
  public Image              UpperArmL;
  public Image              ForeArmL;
  public Image              HandL;


  public Transform        SelectUnitPanel;
  public Transform        SchemaPanel;

  public ToggleButton     ToggleBtn;

  public Color            MaxHpColor;
  public Color            LowHpColor;

  private List<Image>     _allImages;
  private UnitDeploymentManager _unitDeploymentManager;
  private UnitManager _unitManager;
  private UnitMark        _selectedUnitMark;

  public List<Image> AllImages
  {
    // The list is built once, on first access, as fifteen body-part images in a fixed order. The
    // same list is used to hook clicks and to blank the images when nothing is shown.
    get { return _allImages ?? ( _allImages = new List<Image>
    {
      Head,
      Spine,
      Pelvis,
      ThighR,ThighL,CalfR,CalfL,FootR,FootL,
      UpperArmR,ForeArmR,HandR,UpperArmL,ForeArmL,HandL,
    } ); }
  }

  public UnitDeploymentManager UnitDeploymentManager
  {
    get { return _unitDeploymentManager ?? ( _unitDeploymentManager = FindObjectOfType<UnitDeploymentManager>() ); }
  }

  public UnitManager UnitManager
  {
    get { return _unitManager ?? ( _unitManager = FindObjectOfType<UnitManager>() ); }
  }

  public RagdollStatElementUI SelectedRagdollStatElementUI { get; private set; }

  
  private void Start()
  {
    UnitManager.UnitSelected += UnitManager_UnitSelected;
    UnitManager.UnitDeseleted += UnitManager_UnitDeseleted;


    // Each body-part image must carry a RagdollStatElementUI, since its click is hooked here
    // without a null check.
    AllImages.ForEach(
      x => x.GetComponent<RagdollStatElementUI>().Click += RagdollStatusUI_Click );
    CheckVisibility( );


    ToggleBtn.StatusChanged += ToggleBtn_StatusChanged;
  }

  private void ToggleBtn_StatusChanged( ToggleButton toggleButton, bool isOn )
  {
    // Turning the toggle off hides both panels regardless of selection.
    if ( isOn )
      CheckVisibility( );
    else
      HidePanels( );
  }


  private void CheckVisibility( )
  {
    if ( _selectedUnitMark )
    {
      ShowSchemaPanel( );
    }
    else
    {
      ShowSelectUnitPanel( );
    }
  }

  private void ShowSchemaPanel()
  {
    SelectUnitPanel.gameObject.SetActive( false );
    SchemaPanel.gameObject.SetActive( true );
  }

  private void ShowSelectUnitPanel( )
  {
    SelectUnitPanel.gameObject.SetActive( true );
    SchemaPanel.gameObject.SetActive( false );
  }

  private void HidePanels( )
  {
    SelectUnitPanel.gameObject.SetActive( false );
    SchemaPanel.gameObject.SetActive( false );
  }

  private void ShowPanels( )
  {
    SelectUnitPanel.gameObject.SetActive( true );
    SchemaPanel.gameObject.SetActive( true );
  }

  private void RagdollStatusUI_Click( RagdollStatElementUI ragdollStatElementUI )
  {
    // Clicks are ignored until a unit is selected, so no part choice is kept before that.
    if (!_selectedUnitMark)
      return;
    SelectedRagdollStatElementUI = ragdollStatElementUI;
    Refresh(_selectedUnitMark.UnitBase.RagdollManager);
  }

  private void UnitManager_UnitDeseleted()
  {
    if ( _selectedUnitMark )
      _selectedUnitMark.UnitBase.RagdollManager.TakeDamage -= RagdollManager_TakeDamage;
    _selectedUnitMark = null;
    CheckVisibility( );
  }

  private void UnitManager_UnitSelected( UnitMark unitMark )
  {
    lock ( this )
    {
      // Any part choice is cleared on every selection, even one that is then ignored during
      // deployment.
      SelectedRagdollStatElementUI = null;
      // During deployment the method returns before the subscription changes, so the previously
      // selected unit, if any, stays tracked.
      if ( unitMark.UnitBase.GameManager.GameState == GameStateEnum.Deployment )
        return;
      Refresh(unitMark.UnitBase.RagdollManager);
      if ( _selectedUnitMark )
        _selectedUnitMark.UnitBase.RagdollManager.TakeDamage -= RagdollManager_TakeDamage;
      _selectedUnitMark = unitMark;
      _selectedUnitMark.UnitBase.RagdollManager.TakeDamage += RagdollManager_TakeDamage;
    }
    CheckVisibility( );
  }

  private void RagdollManager_TakeDamage( RagdollManager ragdollManager, ElementHealth elementHealth, int value )
  {
    if (ragdollManager != _selectedUnitMark.UnitBase.RagdollManager)
      Debug.Log("ERRRR ragdollManager != _selectedUnitMark.UnitBase.RagdollManager");
    // This always redraws from the currently selected unit, whichever ragdoll raised the event.
    Refresh(_selectedUnitMark.UnitBase.RagdollManager);
  }

  private void Refresh(RagdollManager ragdollManager )
  {
    if ( ragdollManager )
    {
      var total = ragdollManager.UnitBase.Health.Hp;
      // Negative HP is shown as 0; for example, -15 displays as Total Hp : 0.
      total = total < 0 ? 0 : total;
      HpText.text = string.Format("Total Hp : {0}", total);
      TitleText.text = ragdollManager.UnitBase.UnitConfigurationEntrySo.Name;

      DisplayHealth( ragdollManager.Head ,      Head);
      DisplayHealth( ragdollManager.CalfL ,     CalfL);
      DisplayHealth( ragdollManager.CalfR ,     CalfR);
      DisplayHealth( ragdollManager.FootL ,     FootL);
      DisplayHealth( ragdollManager.FootR ,     FootR);
      DisplayHealth( ragdollManager.ForeArmL ,  ForeArmL);
      DisplayHealth( ragdollManager.ForeArmR ,  ForeArmR);
      DisplayHealth( ragdollManager.HandL ,     HandL);
      DisplayHealth( ragdollManager.HandR ,     HandR);
      DisplayHealth( ragdollManager.Pelvis ,    Pelvis);
      DisplayHealth( ragdollManager.Spine ,     Spine);
      DisplayHealth( ragdollManager.UpperArmL , UpperArmL);
      DisplayHealth( ragdollManager.UpperArmR , UpperArmR);
      DisplayHealth( ragdollManager.ThighL ,    ThighL);
      DisplayHealth( ragdollManager.ThighR ,    ThighR);

      RefreshHealtElement( );
      // Showing data always hides the select-unit prompt, and the empty case shows it again.
      SelectUnitPanel.gameObject.SetActive( false );
    }
    else
    {
      HpText.text     = string.Empty;
      TitleText.text     = string.Empty;
      // With no ragdoll, all fifteen images are hidden by passing null to DisplayHealth.
      AllImages.ForEach( x => DisplayHealth( null, x ) );
      
      SelectUnitPanel.gameObject.SetActive( true );
    }
  }

  /// <summary>
  /// Shows the selected part's name and health in the selected unit; empty while no part is selected.
  /// </summary>
  private void RefreshHealtElement( )
  {
    if ( SelectedRagdollStatElementUI == null )
    {
      HealthPerPartText.text = string.Empty;
      return;
    }
    var partType = SelectedRagdollStatElementUI.BodyPartType;
    // Looks up the part's health by body-part type in the selected unit; if there is no match, the
    // label is left empty.
    var elementHealth = _selectedUnitMark.UnitBase.RagdollManager.ElementHealths.FirstOrDefault( x => x.BodyPartTypeType == partType );
    HealthPerPartText.text = elementHealth
      ? string.Format( "{0} : {1} / {2}", EnumHelper.RagdollPartEnumToStrName( partType ), elementHealth.Health, elementHealth.MaxHealth )
      : string.Empty;
  }

  private void DisplayHealth( ElementHealth elementHealth, Image imageToDisplay )
  {
    // Parts without an ElementHealth have their image hidden rather than colored.
    if ( !elementHealth )
      imageToDisplay.enabled = false;
    else
    {
      imageToDisplay.enabled = true;
      DisplayHealthOnElement( LowHpColor, MaxHpColor, imageToDisplay, elementHealth.Health, elementHealth.MaxHealth );
    }
  }

  private void DisplayHealthOnElement( Color fromColor, Color toColor, Image image, int value, int maxValue )
  {
    // The health ratio, from 0 to 1, blends from LowHpColor to MaxHpColor; for example, 25 of 100
    // gives 0.25, a quarter of the way to the full-health color.
    var proc = value / (float)maxValue;
    image.color = Color.Lerp( fromColor, toColor, proc);
    // Lerp clamps the ratio, so negative health would look the same as zero; black marks that case
    // instead.
    if ( proc < 0 )
      image.color = Color.black;
  }
}
