using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One loadout slot in the weapon chooser: its id orders the slots, its image shows the weapon.
/// </summary>
public class WeaponGUI : MonoBehaviour {
  public int id;
  public Image weaponIcon;

  public Sprite WeaponIcon {
    get { return weaponIcon.sprite; }
    set { weaponIcon.sprite = value; }
  }
}
