// Enemies and the bone monster, spawned in the example's level through its spawner.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class EnemyTests
{
    internal static PlayerHealth Level()
    {
        Scenes.Register();
        Host.LoadScene(Scenes.Level);
        Host.Step(2);
        return PlayerHealth.Instance;
    }

    /// An enemy of the given prefab and kind from the level's spawner, as the arena spawns its waves.
    static RE2EnemyBase Enemy(GameObject prefab, string kind, Vector3 at)
    {
        Spawn spawn = Object.FindObjectOfType<Spawn>();
        spawn.rootObj = prefab;
        spawn.infoList = new List<ZombieInfo> { Scenes.EnemyInfo(kind) };
        return spawn.CreateEnemy(at);
    }

    /// Steps until the player's health drops (regrowth only raises it) and returns when, or -1.
    static float NextHit(PlayerHealth player, float seconds)
    {
        for (int i = 0; i < seconds / Host.FrameTime; i++)
        {
            float before = player.currentHealth;
            Host.Step();
            if (player.currentHealth < before)
                return Time.timeSinceLevelLoad;
        }
        return -1f;
    }

    static int Played(string prefix) { return AudioSource.Played.Count(c => c.name.StartsWith(prefix)); }

    [Fact]
    public void EnemyHearsChasesHitsWithItsDelayThenDiesOnceWithRewardsRagdollsAndGoes()
    {
        PlayerHealth player = Level();
        RE2GameManager manager = RE2Utility.Singleton<RE2GameManager>.Instance;
        RE2EnemyBase enemy = Enemy(Scenes.EnemyPrefab, "Zombie", new Vector3(0, 0, 8));
        Host.Step(2);
        Assert.Equal("ZombieModel(Clone)", enemy.GetComponentInChildren<Animator>().name);
        Assert.Equal(100, enemy.health);
        Assert.True(enemy.Controller.IsTargetPlayer);   // within its detection radius of 15
        Assert.Equal(1, Played("zombie_spotted"));

        float first = NextHit(player, 15f);
        Assert.InRange(Vector3.Distance(enemy.transform.position, player.transform.position), 0f, 3f);
        Assert.InRange(player.currentHealth, 89.9f, 90.2f);
        Assert.Equal(1, Played("zombie_attack"));
        Assert.InRange(NextHit(player, 3f) - first, 1.5f, 1.56f);   // the info's attackSpeed is the delay
        Host.RunSeconds(7.1f - Time.timeSinceLevelLoad);   // the first moan comes 3 s after a 0-4 s offset
        Assert.True(Played("zombie_moan") > 0);
        RE2EnemySounds sounds = enemy.GetComponent<RE2EnemySounds>();
        for (int i = 0; i < 300 && !sounds.currentSources.Exists(s => s && s.isPlaying); i++)
            Host.Step();
        enemy.muted = true;   // as the game end mutes enemies: their clips stop
        Host.Step();
        Assert.DoesNotContain(sounds.currentSources, s => s && s.isPlaying);
        enemy.muted = false;

        enemy.TakeDamage(60);
        Assert.Equal(40, enemy.health);
        Assert.Equal(1, Played("zombie_hit"));
        enemy.TakeDamage(60);
        enemy.TakeDamage(60);
        Assert.False(enemy.Alive);
        Assert.Equal(1, RE2GameManager.KillsTotal);
        Assert.Equal(10f, RE2GameManager.Money);
        Assert.Equal(10f, manager.EXP);
        Assert.Equal(1, Stats.killsThisRound);
        Assert.True(enemy.GetComponentInChildren<RagDollManager>().ragDollOn);
        Host.Step();
        Assert.Null(enemy.GetComponent<Collider>());
        Assert.Null(enemy.GetComponent<RE2EnemyController>());
        Host.RunSeconds(9.7f);
        Assert.Contains(enemy, RE2EnemyBase.Zombies);
        Host.RunSeconds(0.3f);
        Assert.False(enemy);
        Assert.DoesNotContain(enemy, RE2EnemyBase.Zombies);
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void BoneMonsterShootsHomingProjectilesAboveHalfHealthAndChasesAndHitsBelow()
    {
        PlayerHealth player = Level();
        RE2EnemyBase monster = Enemy(Scenes.BoneMonsterPrefab, "BoneMonster", new Vector3(0, 0, 20));
        Host.Step();
        Animator animator = monster.GetComponentInChildren<Animator>();
        NextHit(player, 5f);
        Assert.True(animator.GetBool("Rise"));
        Assert.True(Vector3.Distance(monster.transform.position, player.transform.position) > 3f);   // out of reach: a projectile
        Assert.InRange(player.currentHealth, 84.9f, 85.2f);
        Assert.True(Played("bone_scream") > 0);
        // The projectile that hit stays at the player's face; the player's shot passes it to the monster.
        Program.Run("key Fire1 down");
        Program.Run("key Fire1 up");
        Assert.True(monster.health < 200);

        monster.TakeDamage(101);
        Host.Step();
        Assert.False(animator.GetBool("Rise"));
        Host.RunSeconds(2f);   // projectiles already flying land
        NextHit(player, 15f);
        Assert.InRange(Vector3.Distance(monster.transform.position, player.transform.position), 0f, 3f);
        Assert.False(animator.GetBool("Rise"));
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void HitsAndProjectilesGoToTheCarForATenthAndAnExplosiveOneExplodesOnItsHit()
    {
        PlayerHealth player = Level();
        RE2Car car = Object.FindObjectOfType<RE2Car>();
        car.EnterCar(true);
        RE2EnemyBase enemy = Enemy(Scenes.EnemyPrefab, "FastZombie", car.transform.position + new Vector3(0, 0, 5));
        for (int i = 0; i < 500 && car.health == 300f; i++)
            Host.Step();
        Assert.Equal(299.2f, car.health, 3);   // a tenth of the fast zombie's 8
        enemy.TakeDamage(100);
        Enemy(Scenes.BoneMonsterPrefab, "BoneMonster", car.transform.position + new Vector3(0, 0, 15));
        for (int i = 0; i < 500 && car.health > 299f; i++)
            Host.Step();
        Assert.Equal(297.7f, car.health, 3);   // a tenth of the monster's 15
        Assert.Contains("Particle collision: Body", Host.Log);   // its projectile, homing on the driver's mount
        Assert.Equal(100f, player.currentHealth);
        Object.Destroy(Object.FindObjectOfType<RE2EnemyBoneMonster>().gameObject);
        Host.RunSeconds(2f);
        car.ExitCar();

        RE2EnemyBase bomb = Enemy(Scenes.EnemyPrefab, "ExplosiveZombie", player.transform.position + new Vector3(0, 0, 4));
        NextHit(player, 15f);
        Assert.NotNull(GameObject.Find("Explosion(Clone)"));
        Assert.False(bomb.Alive);   // its own blast kills it
        Assert.True(player.currentHealth < 70f);   // its 30 and the blast
        Assert.Empty(Host.Exceptions);
    }
}
