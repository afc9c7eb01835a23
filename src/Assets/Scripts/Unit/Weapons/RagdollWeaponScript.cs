/*
 * A weapon type that adds nothing of its own, behaving exactly like WeaponBase.
 */
using UnityEngine;

namespace Assets.Scripts.Unit.Weapons
{
	public class RagdollWeaponScript : WeaponBase
	{

	}
}
