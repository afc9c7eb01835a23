/*
 * Assigns this component's Side to every UnitMark in the scene, either from Awake when the flag is
 * set or on demand.
 */
using System.Linq;
using UnityEngine;

public class EnemyUnitConfigurator : MonoBehaviour {

  public int      Side;
  public bool     ConfigreAllOnStart;
  private void Awake( )
  {
    if ( ConfigreAllOnStart )
      ConfigureAll();
  }

  public void ConfigureAll()
  {
    var allunits = FindObjectsOfType<UnitMark>().ToList();
    allunits.ForEach(x=>x.Side=Side );
  }
}
