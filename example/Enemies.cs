// The enemy prefabs (assets) of both enemy systems and their ZombieInfo assets.
using System.Collections.Generic;
using UnityEngine;

public static partial class Scenes
{
    public static List<ZombieInfo> EnemyInfos = new List<ZombieInfo>();

    static void BuildEnemies() { EnemyInfos.Clear(); }
}
