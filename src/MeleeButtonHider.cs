/*
 * Each frame, shows or hides the melee button: first from the legacy ammo chooser's selected entry
 * (hidden when melee-only), then from the weapon manager's current weapon.
 */
using UnityEngine;

public class MeleeButtonHider : MonoBehaviour
{
	public GameObject button;

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
        if (AmmoChooseLegacy.Instance)
        {
            bool showMeleeButton = !AmmoChooseLegacy.Instance.ws[AmmoChooseLegacy.Instance.choosedAmmo].isMeleeWeaponOnly;
            button.SetActive(showMeleeButton);
        }

        // Runs after the legacy check, so when both sources exist, CanMelee decides the final
        // state.
        if (RE2WeaponSystem.RE2WeaponManager.instance && RE2WeaponSystem.RE2WeaponManager.instance.currentWeapon)
        {
            bool CanMelee = RE2WeaponSystem.RE2WeaponManager.instance.currentWeapon.weaponSettings.CanMelee;
            if (CanMelee)
            {
                button.SetActive(true);
            }
            else
            {
                button.SetActive(false);
            }
        }
    }
}
