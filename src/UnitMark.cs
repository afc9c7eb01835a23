/*
 * Gives a unit a side number and caches its UnitBase lookup.
 */
using UnityEngine;

public class UnitMark : MonoBehaviour
{
    private UnitBase _unitBase;
    public int Side;
    public UnitBase UnitBase => _unitBase ?? (_unitBase = GetComponent<UnitBase>());
}
