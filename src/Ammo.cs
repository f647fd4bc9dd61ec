/*
 * Trigger pickup that adds ammoCount to the reserve of a Player's WeaponShoot, clamped to
 * knowAllBullets.
 */
using UnityEngine;

public class Ammo : MonoBehaviour 
{
		
		public int ammoCount;
		private WeaponShoot ws;
	private void OnTriggerEnter(Collider col)
	{
		if (col.tag == "Player")
		{
		    ws = col.GetComponentInChildren<WeaponShoot>();
			// A full reserve leaves the pickup in place.
			if (ws.allBullets < ws.knowAllBullets)
			{
				ws.AllBullets += ammoCount;
				if(ws.allBullets > ws.knowAllBullets)
				{
					ws.AllBullets = ws.knowAllBullets;
				}
				Destroy(this.gameObject);
			}
		}
	}
}
