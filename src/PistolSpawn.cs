/*
 * Spawns the pistol from slot 1 of GlobalSettings.weaponsId at this transform as a child. An ID
 * with no match spawns nothing.
 */
using UnityEngine;

public class PistolSpawn : MonoBehaviour {
	void Start () {
        PistolItem pistolItem = AmmoItemDatabase.GetItemPistol(GlobalSettings.weaponsId[1]);
        if (pistolItem != null) {
            Debug.Log(string.Format("Pistol ID: {0}, Pistol Name: {1}, Pistol Description: {2}", pistolItem.itemID, pistolItem.ItemName, pistolItem.ItemDesc));
            var pistol = Instantiate(pistolItem.prefab, transform.position, transform.rotation);
            pistol.transform.parent = transform;
            // The first WeaponShoot under the new pistol gets this pistol's impact object.
            pistol.GetComponentInChildren<WeaponShoot>().impactOther = pistolItem.implact;
        }

    }
}
