// Spawners (the level's; a follower and ZombiesSpawn placed in it), arena waves and HUD, culling
// and the companion (the example's arena).
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class SpawnArenaTests
{
    /// <summary>
    /// Counts exact name matches only.
    /// </summary>
    static int Played(string name) { return AudioSource.Played.Count(c => c.name == name); }

    static void KillAll()
    {
        // Damage goes to a copy of the list, so the loop is not affected if TakeDamage removes
        // enemies from it. 1000 damage is far above the 100 hp seen in the legacy tests.
        foreach (RE2EnemyBase e in RE2EnemyBase.Zombies.ToArray())
            e.TakeDamage(1000);
    }

    [Fact]
    public void SpawnerSpawnsAtItsNearestPointsOnlyWithThePlayerInRadiusAndSurvivalIsWonWhenAllAreGone()
    {
        PlayerHealth player = EnemyTests.Level();
        GUIGame game = GUICTRL.Instance.game;
        Host.RunSeconds(1f);
        // At 45 units from the spawner, beyond its 20 radius, nothing spawns in a second.
        Assert.Empty(RE2EnemyBase.Zombies);   // 45 away, radius 20
        player.transform.position = new Vector3(0f, 0f, 30f);
        List<Vector3> spawnedAt = new List<Vector3>();
        // Each frame appends only the enemies added since the last frame, skipping the ones
        // already recorded, so every spawn is logged once with its position.
        for (int i = 0; i < 8; i++, Host.Step())
            spawnedAt.AddRange(RE2EnemyBase.Zombies.Skip(spawnedAt.Count).Select(e => e.transform.position));
        Assert.Equal(6, spawnedAt.Count);
        Assert.Equal(0, Object.FindObjectOfType<Spawn>().zombieLeft);
        // Half of its three points, the two nearest the player: (-5, 0, 45) and (5, 0, 45), plus up to 1 each way.
        Assert.All(spawnedAt, p => Assert.True(Mathf.Abs(Mathf.Abs(p.x) - 5f) <= 1.001f && Mathf.Abs(p.z - 45f) <= 1.001f));
        Assert.Equal(GUIGame.GameStates.Normal, game.State);
        KillAll();
        // Survival ends only once the bodies are gone: still Normal at 9.8 s, GameEnd by 10.2 s,
        // and the win widget shows 1.1 s later.
        Host.RunSeconds(9.8f);
        Assert.Equal(GUIGame.GameStates.Normal, game.State);   // the bodies lie there for 10 s
        Host.RunSeconds(0.4f);
        Assert.Equal(GUIGame.GameStates.GameEnd, game.State);
        Host.RunSeconds(1.1f);
        Assert.True(game.winGameWidget.gameObject.activeSelf);
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void SpawnerStopsAtFiftyUnlessUnlimitedFollowersWalkTheirPathFirstAndZombiesSpawnKeepsFifty()
    {
        PlayerHealth player = EnemyTests.Level();
        Spawn spawn = Object.FindObjectOfType<Spawn>();
        // With 55 to spawn and a radius of 100, spawning stops at 50 with 5 left. Setting
        // ignoreLimits lets the rest arrive within six frames.
        spawn.zombieLeft = 55;
        spawn.radius = 100f;
        Host.Step(60);
        Assert.Equal(50, RE2EnemyBase.Zombies.Count);
        Assert.Equal(5, spawn.zombieLeft);
        spawn.ignoreLimits = true;
        Host.Step(6);
        Assert.Equal(55, RE2EnemyBase.Zombies.Count);
        Object.Destroy(RE2EnemyBase.eRoot.gameObject);

        // A follower's zombie (the legacy spawn, CreateZimbie) goes to its first path point before the player.
        GameObject point = Scenes.Node("PathPoint");
        // The path point is 8 units to the side of the follower at z 40. A random range of 1
        // scatters each spawn by up to 1 unit.
        point.transform.position = new Vector3(8f, 0f, 30f);
        GameObject aim = Scenes.Node("ZombiesAutoAim", null, typeof(ZombiesAutoAim));
        SpawnFollower follower = Scenes.Node("Follower", null, typeof(SpawnFollower)).GetComponent<SpawnFollower>();
        follower.transform.position = new Vector3(0f, 0f, 40f);
        follower.rootObj = Scenes.LegacyZombiePrefab;
        follower.infoList = new List<ZombieInfo> { Scenes.EnemyInfo("LegacyZombie") };
        follower.zombieLeft = 0;
        follower.randomRange = 1f;
        follower.path = new[] { point };
        Scenes.Wake(point, aim, follower.gameObject);
        follower.CreateZimbie(follower.transform.position);
        Zombie zombie = Zombie.zombies.Single();
        float start = Vector3.Distance(zombie.transform.position, point.transform.position);
        // After five seconds the zombie still targets the path point and has closed at least 3
        // units of its starting distance.
        Host.RunSeconds(5f);
        Assert.Same(point.transform, zombie.target);
        Assert.False(zombie.playerSpoted);
        Assert.True(Vector3.Distance(zombie.transform.position, point.transform.position) < start - 3f);
        follower.CreateZimbie(follower.transform.position);   // a second one before the first arrives
        // After eight more seconds the first zombie has reached its point and turned to the
        // player, even though a second zombie was created meanwhile.
        Host.RunSeconds(8f);
        Assert.Same(player.transform, zombie.target);
        Assert.True(zombie.playerSpoted);
        Object.Destroy(follower.gameObject);
        Zombie.ClearZombies();

        GameObject statics = Scenes.Node("SpawnsStatic");
        ZombiesSpawn zs = Scenes.Node("ZombiesSpawn", null, typeof(ZombiesSpawn)).GetComponent<ZombiesSpawn>();
        // Two spawn points sit under the spawner and one under the static parent. The test expects
        // all three to be used.
        foreach (var (parent, at) in new[] { (zs.transform, new Vector3(-5f, 0f, 40f)), (zs.transform, new Vector3(5f, 0f, 40f)), (statics.transform, new Vector3(0f, 0f, 50f)) })
            Scenes.Node("SpawnPoint", parent, typeof(SphereCollider)).transform.position = at;
        zs.SpawnsStatic = statics.transform;
        zs.Zombies = Scenes.LegacyZombiePrefab;
        zs.SortedDistanseToSpawn = new List<DistanseToPlayer>();
        Scenes.Wake(statics, zs.gameObject);
        Host.Step(12);
        Assert.Equal(13, Zombie.zombies.Count);   // one a frame (two on the first), from one coroutine
        Host.Step(40);
        Assert.Equal(50, Zombie.zombies.Count);
        Assert.Equal(3, zs.Spawns.Distinct().Count());
        // Destroying one zombie is refilled within three frames, back to 50. countZombies keeps
        // counting every spawn, so it reaches 51.
        Object.Destroy(Zombie.zombies[0].gameObject);
        Host.Step(3);
        Assert.Equal(50, Zombie.zombies.Count);
        Assert.Equal(51, zs.countZombies);
        Zombie.ClearZombies();
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void ArenaWavesBringTheSquareOfTheWaveAndBoneMonstersFromWaveThreeAfterBeepsOrTheSixtySecondCap()
    {
        Scenes.Register();
        Host.LoadScene(Scenes.Arena);
        Host.Step();
        ArenaController arena = ArenaController.Instance;
        ArenaUI ui = Object.FindObjectOfType<ArenaUI>();
        Host.RunSeconds(4.88f);
        Assert.Equal(0, arena.currentWave);
        Assert.Equal(0, Played("arena_beep"));
        // The countdown is shown with one decimal. Its scale is 1 + 0.5 * t / 10, so 5 s left
        // gives 1.25.
        Assert.Equal(arena.timeForNextWave.ToString("0.0"), ui.timeForNextWave.text);
        Assert.Equal(1f + 0.5f * arena.timeForNextWave / 10f, ui.timeForNextWave.transform.localScale.x, 2);
        // Escape pauses and hides the HUD child, and a second Escape shows it again.
        Program.Run("key Escape down");
        Program.Run("key Escape up");
        Assert.False(ui.transform.GetChild(0).gameObject.activeSelf);   // the HUD shows in play only
        Program.Run("key Escape down");
        Program.Run("key Escape up");
        Assert.True(ui.transform.GetChild(0).gameObject.activeSelf);
        Host.RunSeconds(5.2f);
        // The first wave starts after five beeps and one round clip, with 1 squared = 1 enemy.
        Assert.Equal(1, arena.currentWave);
        Assert.Equal(5, Played("arena_beep"));
        Assert.Equal(1, Played("arena_round"));
        Host.Step();
        Assert.Equal("1", ui.currentWave.text);
        Assert.Equal("1/1", ui.enemies.text);
        Assert.False(ui.timeForNextWave.gameObject.activeSelf);
        Assert.True(ui.waveSplash.activeSelf);
        Assert.Equal("1", ui.waveSplashText.text);
        Assert.InRange(ui.waveSplash.transform.localScale.x, 1f, 1.05f);   // the splash grows from its own start
        Host.RunSeconds(2.1f);
        Assert.False(ui.waveSplash.activeSelf);

        // While a zombie lives, the countdown holds at 10 until 60 s after the wave, then starts
        // falling.
        Host.RunSeconds(57.5f);   // the zombie lives: the countdown waits up to 60 s from the wave
        Assert.Equal(10f, arena.timeForNextWave);
        Host.RunSeconds(0.5f);
        Assert.True(arena.timeForNextWave < 10f);
        Assert.Equal(1, arena.enemiesLeft);
        KillAll();
        Host.RunSeconds(10f);
        Assert.Equal(2, arena.currentWave);
        Host.Step();
        // Wave 2 brings 2 squared = 4 enemies and no bone monster.
        Assert.Equal(4, arena.enemiesTotal);
        Assert.Empty(Object.FindObjectsOfType<RE2EnemyBoneMonster>());
        KillAll();
        Host.RunSeconds(10.1f);
        Assert.Equal(3, arena.currentWave);
        Host.Step();
        // Wave 3 brings 3 squared = 9 zombies plus one bone monster, 10 in all. Kills are 1 + 4 =
        // 5 from the earlier waves.
        Assert.Equal("10/10", ui.enemies.text);
        Assert.Equal("5", ui.kills.text);
        Assert.Single(Object.FindObjectsOfType<RE2EnemyBoneMonster>());
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void EnemiesBeyondTheFarPlaneAreCulledOnlyTheListedOnesWhenListedAndTheCompanionWalksToThePlayer()
    {
        Scenes.Register();
        Host.LoadScene(Scenes.Arena);
        Host.Step();
        Spawn spawn = ArenaController.Instance.zombieSpawners[0];
        RE2EnemyCulling culling = Object.FindObjectOfType<RE2EnemyCulling>();
        // The enemies are placed at z 990, 1010 and -1010. The test expects the last two to lie
        // beyond the far plane and the first inside it.
        RE2EnemyBase near = spawn.CreateEnemy(new Vector3(0f, 0f, 990f));
        RE2EnemyBase far = spawn.CreateEnemy(new Vector3(0f, 0f, 1010f));
        RE2EnemyBase unlisted = spawn.CreateEnemy(new Vector3(0f, 0f, -1010f));
        // With only far listed, only far is culled. The unlisted enemy survives even though it is
        // out of range.
        culling.onlyThem.Add(far.GetComponent<RE2EnemyController>());
        Host.Step(2);
        Assert.False(far);
        Assert.True(near && unlisted);
        // With the list empty and culling off, nothing is culled. Turning culling back on with the
        // list still empty removes the unlisted enemy and keeps near.
        culling.onlyThem.Clear();
        culling.cullEnemies = false;
        Host.Step();
        Assert.True(unlisted);   // switched off, it culls none
        culling.cullEnemies = true;
        Host.Step();
        Assert.False(unlisted);
        Assert.True(near);

        RE2Companion companion = Object.FindObjectOfType<RE2Companion>();
        PlayerHealth.Instance.transform.position = new Vector3(10f, 0f, 10f);
        // After six seconds the companion stands between 1.9 and 2.1 units from the moved player.
        Host.RunSeconds(6f);
        Assert.InRange(Vector3.Distance(companion.transform.position, PlayerHealth.Instance.transform.position), 1.9f, 2.1f);
        Assert.Empty(Host.Exceptions);
    }
}
