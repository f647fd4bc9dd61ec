/*
 * Grenade component whose Start and Update are empty, so it adds no per-frame behaviour.
 */
using UnityEngine;

public class RE2WeaponGrenade : MonoBehaviour {
	
	void Start () {
    }

    void Update () {
	}
}
