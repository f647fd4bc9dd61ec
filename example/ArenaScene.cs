// The arena scene: waves of zombies and bone monsters around the player.
using UnityEngine;

public static partial class Scenes
{
    static void BuildArena() { Managers(); }
}
