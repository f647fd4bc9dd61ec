using UnityEngine;
using UnityEngine.UI;
using RE2WeaponSystem;
using RE2Utility;

/// <summary>
/// The chooser's details of one weapon for one slot: name, icon, figures and shop terms. Buy is
/// offered while the weapon is not bought, the player's level allows it and the money covers the
/// price; Equip while it is bought and not in the loadout. Equipping saves the loadout and returns
/// to the slots; the back button opens the grid of the slot's category.
/// </summary>
public class RE2UIWeaponDetails : MonoBehaviour {
  public Text nameText;
  public Image iconImage;
  public Text damageText;
  public Text clipText;
  public Text ammoText;
  public Text rateText;
  public Text priceText;
  public Text levelText;

  public Button buyButton;
  public Button equipButton;
  public Button backButton;

  RE2Weapon weapon;
  int slot;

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
    if (buyButton) {
      buyButton.onClick.AddListener(Buy);
    }
    if (equipButton) {
      equipButton.onClick.AddListener(Equip);
    }
    if (backButton) {
      backButton.onClick.AddListener(() => {
        chooser.ShowGrid(slot);
      });
    }
  }

  public void ShowDetailsForWeapon(RE2Weapon w, int slot) {
    weapon = w;
    this.slot = slot;
    RE2Weapon.RE2WeaponWeaponSettings s = w.weaponSettings;

    SetText(nameText, s.name);
    if (iconImage) {
      iconImage.sprite = s.icon;
    }
    SetText(damageText, s.damage.ToString());
    SetText(clipText, s.maxClipBulletsCount.ToString());
    SetText(ammoText, s.maxBulletsCount.ToString());
    SetText(rateText, s.speedShooting.ToString());

    RE2WeaponDummy dummy = chooser.GetDummyForWeapon(w);
    // A weapon without a shop entry is not sold and counts as owned.
    bool bought = !dummy || dummy.bought;
    if (dummy) {
      SetText(priceText, dummy.price.ToString());
      SetText(levelText, Localizator.GetString("Level") + " " + (dummy.minLevel + 1));
    } else {
      SetText(priceText, "");
      SetText(levelText, "");
    }

    if (buyButton) {
      buyButton.gameObject.SetActive(!bought && CanBuy(dummy));
    }
    if (equipButton) {
      equipButton.gameObject.SetActive(bought && !chooser.IsWeaponEquiped(w));
    }
  }

  static void SetText(Text t, string value) {
    if (t) {
      t.text = value;
    }
  }

  static bool CanBuy(RE2WeaponDummy dummy) {
    return dummy && !dummy.bought && dummy.available && RE2GameManager.Money >= dummy.price;
  }

  /// <summary>
  /// Pays the price and marks the weapon bought; the view then offers Equip.
  /// </summary>
  void Buy() {
    if (!weapon) {
      return;
    }
    RE2WeaponDummy dummy = chooser.GetDummyForWeapon(weapon);
    if (!CanBuy(dummy)) {
      return;
    }
    RE2GameManager.Money -= dummy.price;
    dummy.bought = true;
    ShowDetailsForWeapon(weapon, slot);
  }

  /// <summary>
  /// Puts a bought weapon in the slot, saves the loadout and returns to the slots.
  /// </summary>
  void Equip() {
    if (!weapon) {
      return;
    }
    RE2WeaponDummy dummy = chooser.GetDummyForWeapon(weapon);
    if (dummy && !dummy.bought) {
      return;
    }
    chooser.EquipWeapon(weapon, slot);
    Singleton<RE2WeaponSystem.RE2WeaponSystem>.Instance.SaveSelectedWeapons();
    chooser.ShowSlots();
  }
}
