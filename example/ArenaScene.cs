// The arena scene: waves of zombies and bone monsters around the player, the weapon box, a companion;
// the wave HUD is the canvas's ArenaUI.
using System.Collections.Generic;
using UnityEngine;

public static partial class Scenes
{
    static void BuildArena()
    {
        Managers();
        Spawn.survival = false;   // no survival win here: the arena's spawners hold none of their own
        GameObject ground = Node("Ground", null, typeof(BoxCollider));
        ground.tag = "Location";
        ground.transform.position = new Vector3(0f, -0.5f, 0f);
        ground.GetComponent<BoxCollider>().size = new Vector3(100f, 1f, 100f);
        GameObject gui = Gui();
        GameObject player = Player(Vector3.zero);
        JoinHud(gui, player);

        // The controller spawns the waves through the spawners' CreateEnemy; the spawners hold no supply of their
        // own (zombieLeft 0). The canvas's ArenaUI wants the controller awake before it, the spawners the player.
        GameObject arena = Node("Arena", null, typeof(ArenaController), typeof(RE2EnemyCulling));
        GameObject spawns = Node("Spawns");
        ArenaController ac = arena.GetComponent<ArenaController>();
        ac.counterSound = Sound("arena_beep", 0.2f);
        ac.roundSound = Sound("arena_round", 1.5f);
        arena.GetComponent<RE2EnemyCulling>().cullEnemies = true;
        arena.GetComponent<RE2EnemyCulling>().onlyThem = new List<RE2EnemyController>();
        ZombieInfo[] walkers = { EnemyInfo("Zombie"), EnemyInfo("FastZombie"), EnemyInfo("ExplosiveZombie") };
        ac.zombieSpawners = new Spawn[4];
        for (int i = 0; i < 4; i++)
            ac.zombieSpawners[i] = Spawner("ZombieSpawn" + i, spawns, Quaternion.Euler(0f, 90f * i, 0f) * new Vector3(0f, 0f, 20f), EnemyPrefab, walkers);
        ac.boneMonsterSpawners = new[] {
            Spawner("BoneMonsterSpawn0", spawns, new Vector3(25f, 0f, 25f), BoneMonsterPrefab, EnemyInfo("BoneMonster")),
            Spawner("BoneMonsterSpawn1", spawns, new Vector3(-25f, 0f, -25f), BoneMonsterPrefab, EnemyInfo("BoneMonster")) };

        // The weapon box, right of the player: using it (its icon, or the use key facing it) refills every reserve.
        GameObject box = Node("ArenaWeaponBox", null, typeof(BoxCollider), typeof(Animation), typeof(Useable), typeof(ArenaWeaponBox));
        box.transform.position = new Vector3(2.5f, 0.5f, 0f);
        box.GetComponent<BoxCollider>().size = new Vector3(1f, 1f, 1.5f);
        Useable use = box.GetComponent<Useable>();
        use.iconMobile = use.iconStandalone = new Texture2D(64, 64) { name = "icon_weapon_box" };
        ArenaWeaponBox wb = box.GetComponent<ArenaWeaponBox>();
        wb.rechargeTime = 30f;
        wb.anim = box.GetComponent<Animation>();
        wb.openAnimation = Clip("BoxOpen", 0.5f);
        wb.closeAnimation = Clip("BoxClose", 0.5f);
        wb.anim.AddClip(wb.openAnimation, wb.openAnimation.name);
        wb.anim.AddClip(wb.closeAnimation, wb.closeAnimation.name);
        wb.useable = use;
        wb.openSound = Sound("box_open");
        wb.closeSound = Sound("box_close");
        use.onUse.AddPersistentListener(wb.Open);

        // A companion that keeps up with the player.
        GameObject companion = Node("Companion", null, typeof(CapsuleCollider), typeof(NavMeshAgent), typeof(RE2Companion));
        companion.transform.position = new Vector3(2f, 0f, -2f);
        companion.GetComponent<CapsuleCollider>().center = Vector3.up;
        companion.GetComponent<NavMeshAgent>().stoppingDistance = 2f;
        companion.GetComponent<RE2Companion>().accuracy = 0.5f;
        companion.GetComponent<RE2Companion>().shootDelta = 1f;
        Wake(ground, arena, gui, player, spawns, box, companion);
    }

    static Spawn Spawner(string name, GameObject parent, Vector3 at, GameObject prefab, params ZombieInfo[] infos)
    {
        GameObject go = Node(name, parent.transform, typeof(Spawn));
        go.transform.position = at;
        Spawn s = go.GetComponent<Spawn>();
        s.zombieLeft = 0;
        s.randomRange = 3f;
        s.spawnDensity = 1f;
        s.autoTargetPlayer = true;
        s.rootObj = prefab;
        s.infoList = new List<ZombieInfo>(infos);
        return s;
    }
}
