using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using RE2WeaponSystem;
using RE2Utility;

/// <summary>
/// The chooser's grid: one button per weapon of the slot's category. A weapon's button opens its
/// details for the slot being filled; the back button returns to the slots.
/// </summary>
public class RE2UIWeaponGrid : MonoBehaviour {
  /// <summary>
  /// Copied once per weapon; its Image shows the weapon icon and its Text (in children) the name.
  /// </summary>
  public Button buttonPrefab;
  public Button backButton;

  List<Button> buttons = new List<Button>();
  RE2WeaponChooser _chooser;
  RE2WeaponChooser chooser {
    get {
      if (!_chooser) {
        _chooser = GetComponentInParent<RE2WeaponChooser>();
      }
      return _chooser;
    }
  }

  void Awake() {
    if (backButton) {
      backButton.onClick.AddListener(() => {
        chooser.ShowSlots();
      });
    }
  }

  public void GenerateButtons(RE2Weapon.RE2WeaponWeaponSettings.RE2WeaponSlot filter, int slotNum) {
    DestroyButtons();
    foreach (RE2Weapon weapon in Singleton<RE2WeaponSystem.RE2WeaponSystem>.Instance.allWeapons) {
      if (weapon && weapon.weaponSettings.slot == filter) {
        buttons.Add(GenerateButton(weapon, slotNum));
      }
    }
  }

  void DestroyButtons() {
    foreach (Button b in buttons) {
      if (b) {
        Destroy(b.gameObject);
      }
    }
    buttons = new List<Button>();
  }

  Button GenerateButton(RE2Weapon weapon, int slotNum) {
    Button b = Instantiate(buttonPrefab);
    b.transform.SetParent(transform);
    b.transform.localPosition = Vector3.zero;
    b.transform.localScale = Vector3.one;
    b.gameObject.name = weapon.weaponSettings.name;

    Image icon = b.GetComponent<Image>();
    if (icon) {
      icon.sprite = weapon.weaponSettings.icon;
    }
    Text text = b.GetComponentInChildren<Text>();
    if (text) {
      text.text = weapon.weaponSettings.name;
    }
    b.onClick.AddListener(() => {
      chooser.ShowWeaponDetails(weapon, slotNum);
    });
    return b;
  }
}
