/*
 * Keeps one weapon system object alive across scene loads and stores the chosen loadout in player
 * preferences. Each slot is saved as its index in allWeapons under a key ending in the slot
 * number, and loading maps those indices back to weapons.
 */
using System.Collections.Generic;
using UnityEngine;
using RE2Utility;

namespace RE2WeaponSystem
{
    public class RE2WeaponSystem : Singleton<RE2WeaponSystem>
    {
        public List<RE2Weapon> allWeapons;
        public List<RE2WeaponDummy> allDummies;
        [SerializeField]
        public List<RE2Weapon> selectedWeapons;

        void Start()
        {
            if (Instance == this)
            {
                //씬체인지 시 필수적으로 필요하기 때문에 있어야합니다.
                DontDestroyOnLoad(gameObject);
            }
            else
            {
                //두개 만드는 경우를 방지하기위해 만약 클론이 생성된경우 생성된 클론을 지웁니다.
                Destroy(gameObject);
            }

            LoadSelectedWeapons();
        }

        public void SaveSelectedWeapons()
        {
            for (int i = 0; i < selectedWeapons.Count; i++)
            {
                // FindIndex gives -1 for a weapon not in allWeapons, which loading treats like an
                // unsaved slot.
                PlayerPrefsHelper.SetInt("RE2WeaponSystem.selectedWeapons_" + i.ToString(), allWeapons.FindIndex(x => x == selectedWeapons[i]));
            }
        }

        public void LoadSelectedWeapons()
        {
            List<RE2Weapon> weapons = new List<RE2Weapon>();

            // Reads exactly five slots, so selectedWeapons must already hold at least five
            // entries; a missing key returns -1 and keeps that slot's current weapon.
            for (int i = 0; i < 5; i++)
            {
                int weaponIndex = PlayerPrefsHelper.GetInt("RE2WeaponSystem.selectedWeapons_" + i.ToString(), -1);
                RE2Weapon weapon = selectedWeapons[i];
                if (weaponIndex >= 0)
                {
                    weapon = allWeapons[weaponIndex];
                }
                weapons.Add(weapon);
            }

            selectedWeapons = weapons;
        }
    }
}
