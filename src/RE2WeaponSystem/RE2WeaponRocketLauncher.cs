/*
 * Rocket launcher that spawns a rocket at rocketMount after rocketDelay seconds. With
 * controlRocket on, each frame it steers the latest rocket toward what the screen-centre ray hits
 * on the enemy layer within 500 units.
 */
using UnityEngine;
using System.Collections;
using RE2WeaponSystem;

namespace RE2WeaponSystem
{
public class RE2WeaponRocketLauncher : RE2Weapon {

	public bool controlRocket;
	public float rocketDelay = 0;
	
	public RE2WeaponRocketLauncherRocket rocketPrefab;
	public Transform rocketMount;
	
	RE2WeaponRocketLauncherRocket  lastRocket;
	
	protected override void OnShootBegin()
	{
		StartCoroutine(SpawnRocket());
	}

	IEnumerator SpawnRocket()
	{
		yield return new WaitForSeconds(rocketDelay);
		
		Debug.Log("Spawning rocket");
		
		// Ammo is spent only when the rocket actually spawns, after the delay.
		weaponSettings.Shoot();
		lastRocket = Instantiate(rocketPrefab);
		lastRocket.transform.position = rocketMount.position;
		lastRocket.transform.rotation = rocketMount.rotation;
		
		if (controlRocket)
			lastRocket.useInpulse = true;
	}

	protected override void PostUpdate ()
	{
		if (controlRocket && lastRocket)
		{
			Debug.Log ("trying to update target");
			Ray ray = Camera.main.ScreenPointToRay(new Vector3(Screen.width/2, Screen.height/2,0));
			
			RaycastHit hit;
			if (Physics.Raycast(ray, out hit, 500, RE2WeaponManager.instance.layerEnemy, QueryTriggerInteraction.Ignore))
			{
				lastRocket.SetTarget(hit.point);
			}
			else 
			{
				// With no hit, the target is the point 5000 units from the world origin along the
				// player's forward.
				lastRocket.SetTarget(PlayerHealth.Instance.transform.forward * 5000);
			}
		}
	}
}
}
