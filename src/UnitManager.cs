using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Lists the scene's units and turns clicks on the map into selecting a unit or clearing the selection.
/// </summary>
public class UnitManager : MonoBehaviour
{
    private Clicker _clicker;

    public event Action<UnitMark> UnitSelected;
    public event Action UnitDeseleted;

    public Clicker Clicker
    {
        get { return _clicker ?? (_clicker = FindObjectOfType<Clicker>()); }
    }

    private void Start()
    {
        Clicker.ElementClicked += Clicker_ElementClicked;
    }

    private void Clicker_ElementClicked(CameraRayResult rayResult)
    {
        var unitMark = rayResult.HitTransform.root.GetComponentInChildren<UnitMark>();
        if (unitMark != null)
        {
            if (UnitSelected != null) UnitSelected(unitMark);
        }
        else
        {
            if (UnitDeseleted != null) UnitDeseleted();
        }
    }

    /// <summary>
    /// Every unit in the scene, placed during deployment or beforehand.
    /// </summary>
    public List<UnitMark> GetAllUnits()
    {
        return FindObjectsOfType<UnitMark>().ToList();
    }

    public List<UnitMark> GetUnitFromSide(int side)
    {
        return GetAllUnits().Where(x => x.Side == side).ToList();
    }
}
