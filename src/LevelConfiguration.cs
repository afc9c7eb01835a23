/*
 * Per-level settings component: starting cash (default 100), unit limit (default 15) and a flag
 * for placing units on both sides.
 */
using UnityEngine;

public class LevelConfiguration : MonoBehaviour
{
	public int LevelCash = 100;
	public int MaxUnitCount = 15;
	public bool AllowPlaceUnitsBothSides;
}
