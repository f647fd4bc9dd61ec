using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// On the player's weapon holder. Every legacy weapon reports its magazine and reserve here by id;
/// the HUD texts show the figures of the weapon in hand.
/// </summary>
public class WeaponCotroller : MonoBehaviour {
  public static WeaponCotroller Instance;

  public Text countBulletsText;
  public Text allBulletsText;

  // Indexed by weapon id; -1 where a weapon has not reported yet.
  List<int> countBullets = new List<int>();
  List<int> allBullets = new List<int>();
  int lastId;

  void Awake() {
    Instance = this;
  }

  void Update() {
    ShowCurrent();
  }

  public void OnFire(int count, int id) {
    Store(countBullets, id, count);
    lastId = id;
    ShowCurrent();
  }

  public void OnReload(int all, int id) {
    Store(allBullets, id, all);
    lastId = id;
    ShowCurrent();
  }

  /// <summary>
  /// The weapon in hand is the one the weapon switcher chose; without one, the last that reported.
  /// </summary>
  int CurrentId {
    get {
      if (AmmoChoose.Instance) {
        return AmmoChoose.Instance.choosedAmmo;
      }
      if (AmmoChooseLegacy.Instance) {
        return AmmoChooseLegacy.Instance.choosedAmmo;
      }
      return lastId;
    }
  }

  static void Store(List<int> list, int id, int value) {
    if (id < 0) {
      return;
    }
    while (list.Count <= id) {
      list.Add(-1);
    }
    list[id] = value;
  }

  static void Show(Text text, List<int> list, int id) {
    if (text && id >= 0 && id < list.Count && list[id] >= 0) {
      text.text = list[id].ToString();
    }
  }

  void ShowCurrent() {
    int id = CurrentId;
    Show(countBulletsText, countBullets, id);
    Show(allBulletsText, allBullets, id);
  }
}
