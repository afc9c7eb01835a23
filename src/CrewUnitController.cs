/*
 * Drives a crew unit toward a cannon's placement mark, then keeps it facing the cannon's fire
 * mark. Update steers the unit each frame while it is alive. A coroutine ticking every 0.1 s
 * refreshes the on-position flag only on every fifth tick, so arrival is checked about twice a
 * second.
 */
using System.Collections;
using UnityEngine;

public class CrewUnitController : MeleeController
{

  private CannonScript _cannonScript;
  private bool _isOnPos;
  int _dividerCounter;
  private int divider = 5;

  public void Configure( CannonScript cannonScript )
  {
    _cannonScript = cannonScript;
  }

  // Use this for initialization
  void Start () {
    
    StartCoroutine(Loop());
  }

  IEnumerator Loop()
  {
    while ( true )
    {
      yield return new WaitForSeconds( 0.1f );
      ActionChoose();
    }
  }
  
  protected override void Update()
  {
    if ( !UnitBase.IsAlive )
      return;
    // This flag is reset each frame and set again only while walking to the mark.
    IsMoving = false;
    if ( _cannonScript )
    {
      if ( _isOnPos )
      {
        LookAt( _cannonScript.FireMark.transform.position );
      }
      else
      {
        LookAt( _cannonScript.UnitPlaceMark.transform.position );
        Move( );
        IsMoving = true;
      }
    }
  }

  public bool IsOnPosition
  {
    get
    {
      if ( _cannonScript == null )
        return false;
      // Arrival means being within 1 unit of distance of the placement mark.
      return Vector3.Distance( transform.position, _cannonScript.UnitPlaceMark.position ) < 1f ;
    }
  }

  private void ActionChoose( )
  {
    _dividerCounter++;
    if ( _dividerCounter < divider )
      return;
    _dividerCounter = 0;
    if ( _cannonScript )
    {
      _isOnPos = IsOnPosition;
    }

  }

  protected override void RareUpdate()
  {
  }
}
