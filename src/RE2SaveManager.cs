using System;
using System.Collections.Generic;
using UnityEngine;
using RE2WeaponSystem;

/// <summary>
/// Keeps the campaign level being played (its name, the loadout and the weapon in hand) so that a
/// restart brings it back. While such a level runs and has not ended, the state is taken every
/// frame and hasGameToLoad is set; while it stays set, the weapon manager of the next level load
/// builds the saved loadout. Playing a level from the menu, or winning, clears it. The manager
/// lives across scene loads; the save is kept in memory for the session.
/// </summary>
public class RE2SaveManager : MonoBehaviour {
  [Serializable]
  public class SavedState {
    public string level = "";
    /// <summary>
    /// Indices into RE2WeaponSystem.allWeapons, in loadout order.
    /// </summary>
    public int[] weaponIDs = new int[0];
    /// <summary>
    /// Index of the weapon in hand within the loadout.
    /// </summary>
    public int weaponCurrentId;
  }

  public static RE2SaveManager Instance;

  public bool hasGameToLoad;
  public SavedState savedState = new SavedState();

  // Looked up once per level (per weapon manager), not every frame.
  RE2WeaponManager checkedManager;
  RE2WeaponSystem.RE2WeaponSystem weaponSystem;
  bool isArena;

  void Awake() {
    if (Instance && Instance != this) {
      Destroy(gameObject);
      return;
    }
    Instance = this;
    DontDestroyOnLoad(gameObject);
  }

  void LateUpdate() {
    SaveGame();
  }

  /// <summary>
  /// true marks the saved game to be restored when the level loads (when there is one); false
  /// unmarks it.
  /// </summary>
  public void LoadGame(bool load) {
    hasGameToLoad = load && !string.IsNullOrEmpty(savedState.level);
  }

  void SaveGame() {
    RE2WeaponManager manager = RE2WeaponManager.instance;
    if (!manager || manager.weapons == null || manager.weapons.Count == 0) {
      return;
    }
    if (manager != checkedManager) {
      checkedManager = manager;
      isArena = FindObjectOfType<ArenaController>() != null;
      weaponSystem = FindObjectOfType<RE2WeaponSystem.RE2WeaponSystem>();
    }
    if (isArena || !weaponSystem) {
      return;
    }
    // After the end (win or death) the state stays as it was when the level ended.
    if (GUICTRL.Instance && GUICTRL.Instance.game && GUICTRL.Instance.game.State == GUIGame.GameStates.GameEnd) {
      return;
    }

    // The loadout is built from the non-empty prefabs, in order.
    List<int> ids = new List<int>();
    foreach (RE2Weapon prefab in manager.prefabs) {
      if (!prefab) {
        continue;
      }
      int index = weaponSystem.allWeapons.IndexOf(prefab);
      if (index < 0) {
        // A weapon outside allWeapons cannot be saved by index.
        return;
      }
      ids.Add(index);
    }

    savedState.level = Application.loadedLevelName;
    savedState.weaponIDs = ids.ToArray();
    savedState.weaponCurrentId = manager.currentWeaponId;
    hasGameToLoad = true;
  }
}
