// The weapon prefabs (assets) of both weapon systems and the shop's weapon dummies.
using System.Collections.Generic;
using RE2WeaponSystem;
using UnityEngine;

public static partial class Scenes
{
    public static List<RE2Weapon> Weapons = new List<RE2Weapon>();
    public static List<RE2WeaponDummy> Dummies = new List<RE2WeaponDummy>();

    static void BuildWeapons() { Weapons.Clear(); Dummies.Clear(); }
}
