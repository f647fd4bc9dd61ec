/*
 * Each frame, shows this object's children only while the player is in a car, and hides the
 * on-foot weapon and control buttons while driving.
 */
using UnityEngine;

public class RE2CarInterface : MonoBehaviour {

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update ()
    {
        if (RE2Car.currentCar) {
            foreach (Transform c in transform)
                c.gameObject.SetActive(true);
        } else {
            foreach (Transform c in transform)
                c.gameObject.SetActive(false); }

        if (RE2Car.currentCar)
        {
            GUICTRL.Instance.game.weaponChooseButton.SetActive(false);
            GUICTRL.Instance.game.controlButtons.SetActive(false);
        }
        else
        {
            // On foot, the buttons return according to the legacy weapon UI and mouse-input
            // settings, and stay hidden when those are on.
            GUICTRL.Instance.game.weaponChooseButton.SetActive(!GUICTRL.Instance.game.legacyWeaponUI);
            GUICTRL.Instance.game.controlButtons.SetActive(!InputManager.useMouse);
        }
    }
}
