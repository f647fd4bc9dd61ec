/*
 * Spawns the gun whose ID is in slot 2 of GlobalSettings.weaponsId at this transform, parented
 * here. An ID with no match spawns nothing.
 */
using UnityEngine;

public class GunSpawn : MonoBehaviour {
    void Start () {
        GunItem gunItem = AmmoItemDatabase.GetItemGun(GlobalSettings.weaponsId[2]);

        if (gunItem != null) {
            Debug.Log(string.Format("Gun ID: {0}, Gun Name: {1}, Gun Description: {2}", gunItem.itemID, gunItem.ItemName, gunItem.ItemDesc));
            var gun = Instantiate(gunItem.prefab, transform.position, transform.rotation);
            gun.transform.parent = transform;
        }
    }
}
