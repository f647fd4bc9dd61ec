/*
 * Shop entry tying a weapon prefab to a price and minimum level: available compares
 * RE2GameManager.Level with minLevel, and bought reads a PlayerPrefsHelper flag keyed by the
 * prefab's name plus ".RE2WeaponDummy.bought".
 */
using System.Collections.Generic;
using UnityEngine;
using RE2WeaponSystem;
using UnityEngine.UI;
using RE2Utility;
public class RE2WeaponDummy : MonoBehaviour
{
    public RE2Weapon weaponPrefab;

    [Header("Настройки магазина:")]
    public float price;
    public int minLevel;
    public bool boughtFromStart;

    List<string> listOfFreeWeapons = new List<string>()
    {
        "benelli",
        ""
    };
    public bool available
    {
        get
        {
            return RE2GameManager.Level >= minLevel;
        }
    }
    public  bool bought
    {
        get
        {
            return boughtFromStart ||
            PlayerPrefsHelper.GetInt(weaponPrefab.name + ".RE2WeaponDummy.bought", 0) != 0;
        }
        // Stores 1 or 0; storing false cannot undo boughtFromStart, which the getter checks first.
        set
        {
            PlayerPrefsHelper.SetInt(weaponPrefab.name + ".RE2WeaponDummy.bought", (value) ? 1 : 0);
        }
    }

    public void SelectThisWeapon()
    {
       
    }
}
