/*
 * Holds a static catalog of pistol, gun and zombie assets, loaded from Resources folders on first
 * use. Every public lookup first runs ValidateDatabase, which makes the lists and loads them once.
 * ID lookups scan for the first match and hand back a copy made by Instantiate, or null when no ID
 * matches. GetAllZombies returns the stored list itself.
 */
using System.Collections.Generic;
using UnityEngine;

public class AmmoItemDatabase {

    static List<PistolItem> _ammoItemPistol;
    static List<GunItem> _ammoItemGun;
    static List<ZombieInfo> _zombieInfo;
    /// <summary>
    /// Set true at the start of LoadDatabase and back to false by ClearDatabase, so the next lookup
    /// after a clear reloads.
    /// </summary>
    static bool _isDatabaseLoaded = false;

	private static void ValidateDatabase() {
        if (_ammoItemPistol == null) {
            _ammoItemPistol = new List<PistolItem>();
        }
        if (_ammoItemGun == null) {
            _ammoItemGun = new List<GunItem>();
        }
        if (_zombieInfo == null) {
            _zombieInfo = new List<ZombieInfo>();
        }
        if (!_isDatabaseLoaded) {
            LoadDatabase();
        }
	}

    public static void LoadDatabase() {
        if (_isDatabaseLoaded) {
            return;
        }
        // Set before loading because LoadDatabaseForce calls ValidateDatabase, which would
        // otherwise call LoadDatabase again and loop.
        _isDatabaseLoaded = true;
        LoadDatabaseForce();
    }

    public static void LoadDatabaseForce() {
        ValidateDatabase();
        var pistolItems = Resources.LoadAll<PistolItem>("RuinsEscape2/PistolItems");
        foreach (var item in pistolItems) {
            // The Contains checks keep a forced reload from adding an asset twice.
            if (!_ammoItemPistol.Contains(item)) {
                _ammoItemPistol.Add(item);
            }
        }
        var gunItems = Resources.LoadAll<GunItem>("RuinsEscape2/GunItems");
        foreach (var item in gunItems) {
            if (!_ammoItemGun.Contains(item)) {
                _ammoItemGun.Add(item);
            }
        }
        var zombies = Resources.LoadAll<ZombieInfo>("RuinsEscape2/Zombies");
        foreach (var item in zombies) {
            if (!_zombieInfo.Contains(item)) {
                _zombieInfo.Add(item);
            }
        }
    }

    public static void ClearDatabase() {
        _isDatabaseLoaded = false;
        _ammoItemPistol.Clear();
        _ammoItemGun.Clear();
        _zombieInfo.Clear();
    }

    public static PistolItem GetItemPistol(int id) {
        ValidateDatabase();
        foreach (PistolItem item in _ammoItemPistol) {
            if (item.itemID == id) {
                // The copy lets callers change its fields without touching the loaded asset.
                return Object.Instantiate(item);
            }
        }
        return null;
    }

    public static GunItem GetItemGun(int id) {
        ValidateDatabase();
        foreach (GunItem item in _ammoItemGun) {
            if (item.itemID == id) {
                return Object.Instantiate(item);
            }
        }
        return null;
    }

    public static ZombieInfo GetZombie(int id)
    {
        ValidateDatabase();
        foreach (ZombieInfo item in _zombieInfo)
        {
            if (item.ID == id)
            {
                return Object.Instantiate(item);
            }
        }
        return null;
    }

    public static List<ZombieInfo> GetAllZombies()
    {
        ValidateDatabase();
        // Callers get the live list, so changes to it change the catalog.
        return _zombieInfo;
    }
}
