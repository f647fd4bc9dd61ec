/*
 * Drives a weapon-loadout menu with three panels (slots, weapon grid, weapon details) and shows
 * one at a time: each Show method hides all three through HideAll, then activates its own panel
 * and asks it to refresh. Enabling the object opens the slot panel. The other methods read and
 * write the selected-weapons collection on the RE2WeaponSystem singleton, indexed by slot number,
 * and match weapon prefabs to their RE2WeaponDummy shop entries.
 */
using UnityEngine;
using RE2WeaponSystem;
using UnityEngine.UI;
using RE2Utility;

public class RE2WeaponChooser : MonoBehaviour
{
    public RE2UIWeaponSlots slots;
    public RE2UIWeaponDetails details;
    public RE2UIWeaponGrid grid;

    void Start()
    {

    }

    void OnEnable()
    {
        
        ShowSlots();
    }

    // Update is called once per frame
    void Update()
    {
       
    }

    void HideAll()
    {
        slots.gameObject.SetActive(false);
        details.gameObject.SetActive(false);
        grid.gameObject.SetActive(false);
    }

    public void ShowSlots()
    {
        HideAll();
        slots.gameObject.SetActive(true);
        slots.UpdateSlots();
    }
    public void ShowGrid(RE2Weapon.RE2WeaponWeaponSettings.RE2WeaponSlot slotFilter, int slotNum)
    {
        HideAll();
        grid.gameObject.SetActive(true);
        grid.GenerateButtons(slotFilter, slotNum);
    }

    /// <summary>
    /// Maps a slot index to the category the grid filters by: 0 and 1 give Light, 2 and 3 give
    /// Common, 4 gives Super, and any other index keeps the Common default.
    /// </summary>
    public void ShowGrid(int slotNum)
    {
        RE2Weapon.RE2WeaponWeaponSettings.RE2WeaponSlot slot = RE2Weapon.RE2WeaponWeaponSettings.RE2WeaponSlot.Common;

        if (slotNum == 0 || slotNum == 1)
        {
            slot = RE2Weapon.RE2WeaponWeaponSettings.RE2WeaponSlot.Light;
        }
        if (slotNum == 2 || slotNum == 3)
        {
            slot = RE2Weapon.RE2WeaponWeaponSettings.RE2WeaponSlot.Common;
        }
        if (slotNum == 4)
        {
            slot = RE2Weapon.RE2WeaponWeaponSettings.RE2WeaponSlot.Super;
        }
        ShowGrid(slot, slotNum);
    }

    /// <summary>
    /// A weapon opens its details; a null or destroyed weapon opens the grid for that slot instead,
    /// so the player can pick one.
    /// </summary>
    public void ShowWeaponDetails(RE2Weapon w, int slot)
    {
        if (w)
        {
            HideAll();
            details.gameObject.SetActive(true);
            details.ShowDetailsForWeapon(w, slot);
        }
        else if (w == null)
        {
            ShowGrid(slot);
        }
    }

    public RE2Weapon GetCurrentWeaponInSlot(int i)
    {
        return Singleton<RE2WeaponSystem.RE2WeaponSystem>.Instance.selectedWeapons[i];
    }


    public RE2WeaponDummy GetDummyForWeapon(RE2Weapon weapon)
    {
        foreach (RE2WeaponDummy w in Singleton<RE2WeaponSystem.RE2WeaponSystem>.Instance.allDummies)
        {
            if (w.weaponPrefab == weapon)
            {
                return w;
            }
        }
        Debug.LogError("WeaponDummy not found for weapon: " + weapon.weaponSettings.name);
        return null;
    }

    public bool IsWeaponEquiped(RE2Weapon weapon)
    {
        return Singleton<RE2WeaponSystem.RE2WeaponSystem>.Instance.selectedWeapons.Contains(weapon);
    }

    public void EquipWeapon(RE2Weapon weaponPrefab, int slot)
    {
        Singleton<RE2WeaponSystem.RE2WeaponSystem>.Instance.selectedWeapons[slot]= weaponPrefab;
    }

    
}
