/*
 * Shows the parent weapon chooser's slots in the UI. On Start it collects the child slot graphics,
 * sorts them by id and sets each icon from the weapon the chooser reports for that index; clicks
 * pass the slot id back to the chooser.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class RE2UIWeaponSlots : MonoBehaviour
{
	#region Variables
	private RE2WeaponChooser chooser;

	//Store graphics of slots
	public List<WeaponGUI> slotGraphics;

	#endregion

	#region MonoBehaviour implementation

	void Start ()
	{
		// InitSlots and UpdateSlots both rely on chooser being set first.
		chooser = GetComponentInParent <RE2WeaponChooser>();
		InitSlots ();
		UpdateSlots ();
	}

	#endregion

	#region Public methods

	void InitSlots()
	{
		// Sorting by id afterwards makes the list index equal the slot id, so children found with
		// ids 2, 0, 1 end up as 0, 1, 2.
		foreach (var slotGO in gameObject.GetComponentsInChildren <WeaponGUI>()) {
			slotGraphics.Add (slotGO);
		}
		//Sort by id
		slotGraphics.Sort(delegate(WeaponGUI c1, WeaponGUI c2) { return c1.id - c2.id; });
	}

	public void UpdateSlots()
	{
		// The loop index is used as the chooser's slot number.
		for (int i = 0; i < slotGraphics.Count; i++) {
			//Method to update
			UpdateSlot(slotGraphics[i], chooser.GetCurrentWeaponInSlot(i));
		}
	}

	private void UpdateSlot(WeaponGUI slot, RE2WeaponSystem.RE2Weapon weapon)
	{
		if(weapon)
		{
			//Update graphics
			slot.WeaponIcon = weapon.weaponSettings.icon;
			// A duration of 0 applies the alpha at once, and true ignores time scale.
			slot.weaponIcon.CrossFadeAlpha (1f, 0, true);
		}
		else
		{
			slot.WeaponIcon = null;
			slot.weaponIcon.CrossFadeAlpha (0f, 0, true);
		}
	}

	//UI handling
	public void OnClickOnSlotButton(int id)
	{
		chooser.ShowWeaponDetails(chooser.GetCurrentWeaponInSlot(id),id);
		Debug.Log ("id:" + id);
	}

	#endregion
}
