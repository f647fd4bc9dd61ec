/*
 * Steerable rocket: when useInpulse is set, each frame it faces target and moves toward it at the
 * constant impulse speed, on top of the grenade behaviour.
 */
using UnityEngine;
using RE2WeaponSystem;

namespace RE2WeaponSystem
{
public class RE2WeaponRocketLauncherRocket : RE2WeaponGrenadeFlying {

	public float impulse = 13;
	public bool useInpulse = false;
    Vector3 target;

	protected override void Update()
    {
	 	
		base.Update();
		
		if (useInpulse)
		{	
			
			transform.LookAt(target);
			rigidbody.velocity = transform.forward * impulse;
		}
		
	}

    public void SetTarget(Vector3 pos)
    {
        target = pos;
    }
}
}
