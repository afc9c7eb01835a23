/*
 * Mirrors one side's cash and remaining unit count into two text labels, and shows or hides its
 * panel on request. The matching cash manager is found by side and cached; Awake subscribes to its
 * two change events, and both handlers rebuild both labels.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class CashStatUI : MonoBehaviour {
  public int      Side;
  public Text     CashText;
  public Text     UnitCountText;
  public Transform MainPanelTransform;

  private CashManager _cashManager;

  public CashManager CashManager {
    get
    {
      // The result is cached only when found; a null result leaves the field empty, so the next
      // access searches again.
      return _cashManager ?? ( _cashManager = FindObjectsOfType<CashManager>().FirstOrDefault( x => x.Side == Side ) );
    }
  }

  private void Awake( )
  {
    if(CashManager!=null)
    {
      CashManager.CashLevelChanged += CashManager_CashLevelChanged;
      CashManager.UnitCountChanged += CashManager_UnitCountChanged;
    }
  }

  private void CashManager_UnitCountChanged( )
  {
    Refresh();
  }

  private void CashManager_CashLevelChanged( )
  {
    Refresh( );
  }

  private void Refresh( )
  {
    CashText.text = string.Format( "Cash : {0}",  CashManager.CashLeft );
    UnitCountText.text = string.Format( "Units left : {0}", CashManager.UnitsLeft );
  }


  public void Show()
  {
    MainPanelTransform.gameObject.SetActive( true );
  }

  public void Hide()
  {
    MainPanelTransform.gameObject.SetActive( false );
  }
}
