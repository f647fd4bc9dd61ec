// The menu scene (build index 0) and the managers every scene holds.
using UnityEngine;

public static partial class Scenes
{
    /// The persistent managers (settings, sound, progression, levels, weapon system, saves...), made once.
    public static void Managers() { }

    static void BuildMenu() { Managers(); }
}
