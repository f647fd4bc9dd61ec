/*
 * Grenade weapon: a shot plays a random sound, then spawns a flying grenade at the spawner, throws
 * and spins it, and passes on the sticky, collision and timer options. When the bullets run out,
 * it switches to the manager's lastWeaponId weapon.
 */
using UnityEngine;
using RE2WeaponSystem;

namespace RE2WeaponSystem
{
public class RE2WeaponGrenade : RE2Weapon {

	public bool isSticky;
	public bool explosionOnCollision;
	public float timer = 0f;
	public RE2WeaponGrenadeFlying flyingPrefab;
	public Transform spawner;
	public float throwForce;
		
	
	protected override void OnShootBegin()
	{
			AudioSource audio;
			SoundManager.PlayRandomClip(AudioSettings.ShootSounds, transform.position, out audio);
	}
	
	protected override void OnShootEnd()
	{
			weaponSettings.Shoot();
		RE2WeaponGrenadeFlying wpn = Instantiate(flyingPrefab);
		wpn.transform.position = spawner.position;
		wpn.transform.rotation = spawner.rotation;
			
			float angle = Vector3.Angle(transform.root.forward, spawner.transform.forward);
			// Extra force grows with the angle between the body's forward and the spawner's
			// forward; for example, 90° adds 2.5.
			wpn.rigidbody.AddForce(spawner.forward*(throwForce+ angle/36), ForceMode.Impulse);

		wpn.rigidbody.AddTorque(spawner.forward*(throwForce), ForceMode.Impulse);
			wpn.isSticky = this.isSticky;
			wpn.explosionOnCollision = this.explosionOnCollision;
			// A timer of zero or less turns off timed detonation.
			wpn.useTimer = timer > 0;
			wpn.timer = timer;
			if (weaponSettings.CurrentBulletsCount < 1)
			{
				this.useAble = false;
				RE2WeaponManager.instance.SwitchWeapon(RE2WeaponManager.instance.lastWeaponId);
			}
		
	}
	
}
}
