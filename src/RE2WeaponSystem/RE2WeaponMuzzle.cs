/*
 * Shows the Muzzle object for 0.3 seconds whenever the parent RE2Weapon raises onShoot; OnEnable
 * removes the handler before adding it, so re-enabling never subscribes twice.
 */
using UnityEngine;

namespace RE2WeaponSystem
{
    public class RE2WeaponMuzzle : MonoBehaviour
    {
        RE2Weapon Weapon;
        public GameObject Muzzle;

        void OnEnable()
        {
            Weapon = GetComponentInParent<RE2Weapon>();
            Muzzle.SetActive(false);
            Weapon.onShoot -= OnShootHandle;
            Weapon.onShoot += OnShootHandle;
        }

        void OnShootHandle()
        {
            Muzzle.SetActive(true);
            Invoke("DisableMuzzle", 0.3f);
        }

        void DisableMuzzle()
        {
            Muzzle.SetActive(false);
        }
    }
}
