// The cutscene scene and the first campaign level: the player, a car, useable and grabable objects, spawners.
using UnityEngine;

public static partial class Scenes
{
    /// Builds the player (movement, health, camera, hands with the current weapon system) as an inactive root.
    public static GameObject Player(Vector3 position) { return Node("Player"); }

    static void BuildCutscene() { Managers(); }
    static void BuildLevel() { Managers(); }
    static void RegisterResources() { }
}
