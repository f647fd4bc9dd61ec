/*
 * Asset holding one pistol's ID, name, description, prefab and impact object.
 */
using UnityEngine;

public class PistolItem : ScriptableObject {
    public int itemID;
    public string ItemName;
    public string ItemDesc;
    public GameObject prefab;
    public GameObject implact;
}
