/*
 * One clickable unit entry in the deployment list, showing its price and raising Click when
 * placement is allowed. A locked entry shows a message instead, whose wording depends on whether
 * the level allows placing on both sides. The frame color marks state: grey or white for allowed
 * placement, the deployment manager's active color when marked active, and the saved original
 * color when marked inactive.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UnitEntryUI : MonoBehaviour, IPointerClickHandler {

  public bool                         AllowPlacement = true;
  public int                          Price = 100;
  public UnitTypeEnum                 UnitType;
  public Transform                    Prefab;
  public event Action<UnitEntryUI>    Click;
  public int                          AvialiableFrom;

  public UnitConfigurationEntrySO     UnitConfigurationSo { get; set; }
  private Color _backedFrameColor;
  private Text _text;
  private Image _frameImage;
  private UnitDeploymentManager   _unitDeploymentManager;

  public Text Text
  {
    get { return _text ?? ( _text = GetComponentInChildren<Text>() ); }
  }

  public Image FrameImage
  {
    get
    {
      // The frame's original color is saved on first access only, so later recolors never
      // overwrite it.
      if ( _frameImage != null )
        return _frameImage;
      _frameImage = GetComponent<Image>();
      _backedFrameColor = _frameImage.color;
      return _frameImage;
    }
  }

  public UnitDeploymentManager UnitDeploymentManager
  {
    get { return _unitDeploymentManager ?? ( _unitDeploymentManager = FindObjectOfType<UnitDeploymentManager>() ); }
  }

  public bool IsActive { get; private set; }

  public void OnPointerClick( PointerEventData eventData )
  {
    if (!AllowPlacement)
    {
      if(UnitDeploymentManager.LevelConfiguration.AllowPlaceUnitsBothSides)
        MessageBoxUI.ShowMessage(string.Format("Unlock level {0} to place unit.", AvialiableFrom), MessageTypeEnum.Nofication);
      else
        MessageBoxUI.ShowMessage( "Unit deployment will be enabled in next maps.", MessageTypeEnum.Nofication );
      return;
    }
    
    // Without subscribers, an allowed click does nothing.
    if ( Click != null )
      Click( this );
  }

  private void Start()
  {
    Text.text = Price.ToString();
    if ( UnitType == UnitTypeEnum.Undefined )
      Debug.LogWarningFormat( "UnitType not defined for {0}", transform.name );
  }

  public void RefreshAllowPlacement()
  {
    if ( !AllowPlacement )
    {
      FrameImage.color = Color.grey;
    }
    else
    {
      FrameImage.color = Color.white;
    }
  }

  public void MarkActive()
  {
    IsActive = true;
    FrameImage.color = UnitDeploymentManager.ActiveEntryColorMark;
  }

  public void MarkInactive()
  {
    IsActive = false;
    // Locked entries keep whatever frame color they have, such as the grey set by
    // RefreshAllowPlacement.
    if(AllowPlacement)
      FrameImage.color = _backedFrameColor;
  }
}
