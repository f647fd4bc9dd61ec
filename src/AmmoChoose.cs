/*
 * Keeps one weapon of a set shown and flagged as chosen. Index i of AmmunitionSkin,
 * AmmunitionBone, NameWeapon and Anims all refer to the same weapon. Awake builds the flag map
 * from NameWeapon. Start selects choosedAmmo and sets "Browning" on every animator. SwitchToWeapon
 * clears all weapons through DisableAll before SetWeaponState enables the requested one.
 */
using UnityEngine;
using System.Collections.Generic;

public class AmmoChoose : MonoBehaviour
{
    public static AmmoChoose Instance;

    public GameObject[] AmmunitionSkin;
    public GameObject[] AmmunitionBone;

    public WeaponShoot[] ws;

    public Animator[] Anims;

    public string[] NameWeapon;
    public Dictionary<string, bool> weaponChoosed;
    
    public int choosedAmmo = 0;
    public Transform[] handsCoordRefs;

    private void Awake()
    {
        Instance = this;
        weaponChoosed = new Dictionary<string, bool>();

        for (int i = 0; i < NameWeapon.Length; i++)
        {
            // Dictionary.Add throws on a repeated key, so each NameWeapon entry must be unique.
            weaponChoosed.Add(NameWeapon[i], false);
        }

        ws = GetComponentsInChildren<WeaponShoot>();
    }
    void Start()
    {
        SwitchToWeapon(choosedAmmo);
        foreach (Animator anim in Anims)
        {
            anim.SetBool("Browning", true);
        }
    }

    public void SwitchToWeapon(int id)
    {
        // An out-of-range id is ignored and the current weapon stays selected.
        if (id >= 0 && id < AmmunitionSkin.Length)
        {
            choosedAmmo = id;
            DisableAll();
            SetWeaponState(choosedAmmo, true);
        }
    }

    public void DisableAll()
    {
        for (int i = 0; i < AmmunitionSkin.Length; i++)
        {
            SetWeaponState(i, false);
        }
    }

    public void SetWeaponState(int id, bool value)
    {
        // Only the animator object at index id stays active, whatever value is. During DisableAll
        // each call moves it along, and the final true call settles it on the chosen weapon.
        for (int i = 0; i < Anims.Length; i++)
        {
            Anims[i].gameObject.SetActive(id == i);
        }

        AmmunitionSkin[id].SetActive(value);
        AmmunitionBone[id].SetActive(value);
        weaponChoosed[NameWeapon[id]] = value;

        // b always equals value here, so each animator receives the weapon's own bool.
        bool b = weaponChoosed[NameWeapon[id]];

        foreach (Animator anim in Anims)
        {
            anim.SetBool(NameWeapon[id], b);
            if (value)
            {
                anim.SetBool("Reloading", false);
                AmmunitionBone[id].GetComponent<WeaponShoot>().reload = false;
            }
        }

    }
}
