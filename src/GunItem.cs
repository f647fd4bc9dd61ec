/*
 * Asset holding one gun's ID, name, description and spawn prefab.
 */
using UnityEngine;

public class GunItem : ScriptableObject {
    public int itemID;
    public string ItemName;
    public string ItemDesc;
    public GameObject prefab;
}
