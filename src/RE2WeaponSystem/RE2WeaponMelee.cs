/*
 * Melee weapon: starting a shot calls OnMeleeBegin in place of the base shot.
 */
using UnityEngine;

namespace RE2WeaponSystem
{
public class RE2WeaponMelee : RE2Weapon {

	
	protected override void OnShootBegin ()
	{

			OnMeleeBegin();
	}

}
}
