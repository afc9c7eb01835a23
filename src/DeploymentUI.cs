/*
 * Wires the deployment screen's delete buttons to the deployment manager and recolors the
 * delete-tool button to mark it active. On Start it shows the second side's cash panel only if the
 * level allows placing units on both sides. It also records the button's original color so
 * MarkDeleteToolInactive can restore it.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class DeploymentUI : MonoBehaviour {

  public Image    DeleteToolBtnImage;
  private Color   _deleteToolBtnImageBackedColor;

  public Color    ActiveDeleteToolColor;

  private CashStatUI _cashSide2StatUI;
  private LevelConfiguration _levelConfiguration;
  private UnitDeploymentManager  _deploymentManager;

  public CashStatUI CashSide2StatUI
  {
    // Finds the stat panel whose Side is 2, which is the panel toggled in Start.
    get { return _cashSide2StatUI ?? ( _cashSide2StatUI = FindObjectsOfType<CashStatUI>().FirstOrDefault(x=>x.Side==2) ); }
  }

  public LevelConfiguration LevelConfiguration
  {
    get { return _levelConfiguration ?? ( _levelConfiguration = FindObjectOfType<LevelConfiguration>( ) ); }
  }

  public UnitDeploymentManager UnitDeploymentManager
  {
    get { return _deploymentManager ?? ( _deploymentManager = FindObjectOfType<UnitDeploymentManager>( ) ); }
  }

 

  private void Start()
  {
    if ( LevelConfiguration.AllowPlaceUnitsBothSides )
      CashSide2StatUI.Show();
    else
      CashSide2StatUI.Hide();
    _deleteToolBtnImageBackedColor = DeleteToolBtnImage.color;
  }


  public void DeleteToolClick()
  {
    UnitDeploymentManager.SelectDeleteTool();
  }


  public void DeleteAllClick()
  {
    UnitDeploymentManager.DeleteAll();
  }

  public void MarkDeleteToolActive()
  {
    DeleteToolBtnImage.color = ActiveDeleteToolColor;
  }

  public void MarkDeleteToolInactive()
  {
    DeleteToolBtnImage.color = _deleteToolBtnImageBackedColor;
  }

}
