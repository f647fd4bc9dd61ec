// Legacy zombies and the legacy bone monster. The example's scenes hold none, so they are placed in
// its level (with the auto-aim list a legacy level has) from the enemies helper's prefabs.
using UnityEngine;
using Xunit;

/// <summary>
/// Each test builds its enemies with the helpers below, advances frames and then checks zombie
/// fields, the player's health and the names of played clips.
/// </summary>
public class LegacyZombieTests
{
    /// <summary>
    /// Builds the level that the other helpers and the tests rely on. It loads the level, adds an
    /// auto-aim node set to a 90-degree angle and a 30-unit distance, wakes that node, steps two
    /// frames and returns the player's health singleton.
    /// </summary>
    static PlayerHealth Level(bool legacyWeapons = false)
    {
        Scenes.Register();
        Scenes.LegacyLevel = legacyWeapons;
        // The legacy flag is set only for the load. The finally resets it even if the load throws,
        // so no later test starts with it on.
        try { Host.LoadScene(Scenes.Level); } finally { Scenes.LegacyLevel = false; }
        // The aim fields are set before Scenes.Wake, so the component starts with these values
        // rather than its defaults.
        GameObject aim = Scenes.Node("ZombiesAutoAim", null, typeof(ZombiesAutoAim));
        aim.GetComponent<ZombiesAutoAim>().angle = 90f;
        aim.GetComponent<ZombiesAutoAim>().dist = 30f;
        Scenes.Wake(aim);
        Host.Step(2);
        return PlayerHealth.Instance;
    }

    static Zombie Legacy(GameObject prefab, Vector3 at)
    {
        // A y rotation of 180 degrees turns the spawned prefab to face along -z, back toward the
        // origin. The result is null if the prefab carries no Zombie component.
        return Object.Instantiate(prefab, at, Quaternion.Euler(0f, 180f, 0f)).GetComponent<Zombie>();
    }

    /// <summary>
    /// Polls done before each frame and steps until it holds or the frame budget runs out. The
    /// budget is seconds / Host.FrameTime, so 15 seconds at a 0.02 s frame allow at most 750 steps.
    /// The final call to done still counts a condition that became true on the last step.
    /// </summary>
    static bool Until(System.Func<bool> done, float seconds)
    {
        for (int i = 0; i < seconds / Host.FrameTime && !done(); i++)
            Host.Step();
        return done();
    }

    /// <summary>
    /// Matches by prefix, so every clip whose name starts with the prefix counts toward the total.
    /// </summary>
    static int Played(string prefix) { return AudioSource.Played.FindAll(c => c.name.StartsWith(prefix)).Count; }

    [Fact]
    public void LegacyZombieWandersSpotsThePlayerInRangeWalksUpHitsAndDiesWithTheDeathEvent()
    {
        PlayerHealth player = Level();
        Zombie zombie = Legacy(Scenes.LegacyZombiePrefab, new Vector3(0f, 0f, 25f));
        // At 25 units the player is beyond the zombie's range, so after two seconds the zombie has
        // wandered more than 1 unit from where it spawned.
        Host.RunSeconds(2f);
        Assert.Equal("LegacyZombie", zombie.name);
        Assert.Equal("LegacyZombieModel(Clone)", zombie.anmtr.name);
        Assert.Equal(100, zombie.hp);
        Assert.Equal(Zombie.ZombieState.Idle, zombie.state);
        Assert.Equal("LegacyZombie_target", zombie.target.name);   // out of its 15: it wanders
        Assert.True(Vector3.Distance(zombie.transform.position, new Vector3(0f, 0f, 25f)) > 1f);

        // Puts the player 8 units in front of the zombie, inside its range. Two frames are enough
        // for it to spot the player, retarget and play a single spotted clip.
        player.transform.position = zombie.transform.position + new Vector3(0f, 0f, -8f);
        Host.Step(2);
        Assert.True(zombie.playerSpoted);
        Assert.Same(player.transform, zombie.target);
        Assert.Equal(1, Played("legacy_spotted"));
        Assert.True(Until(() => zombie.state == Zombie.ZombieState.Attacking, 15f));   // walked its path up to 1.5
        Assert.True(Until(() => player.currentHealth < 100f, 2f));
        // One hit is expected to remove about 10 health, so the window 89.9 to 90.1 allows for
        // float error around 90.
        Assert.InRange(player.currentHealth, 89.9f, 90.1f);
        Assert.Equal(1, Played("legacy_attack"));

        // Two hits of 60 against 100 hp: the first leaves 40 and the zombie lives, the second
        // takes it below zero. That single death counts one kill for the round and one for the
        // player, and turns the ragdoll on.
        zombie.TakeDamage(60);
        Assert.True(zombie.alive);
        zombie.TakeDamage(60);
        Assert.False(zombie.alive);
        Assert.Equal(1, Stats.killsThisRound);
        Assert.Equal(1, player.countKills);
        Assert.True(zombie.GetComponentInChildren<RagDollManager>().ragDollOn);
        Host.RunSeconds(10.1f);
        // After 10.1 s the body has been destroyed, which Unity's bool conversion reports as
        // false, and the static zombie list is empty.
        Assert.False(zombie);
        Assert.Empty(Zombie.zombies);
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void GunfireDrawsHearingZombiesQTurnsToTheNearestVisibleOneAndClearZombiesRemovesAll()
    {
        PlayerHealth player = Level(true);
        Zombie far = Legacy(Scenes.LegacyZombiePrefab, new Vector3(-5f, 0f, 55f));
        Zombie deaf = Legacy(Scenes.LegacyZombiePrefab, new Vector3(5f, 0f, 55f));
        // The deaf zombie gets its own copy of the info asset before canHear is cleared. This
        // leaves the shared info, and with it the far zombie, still able to hear.
        deaf.zombieInfo = Object.Instantiate(deaf.zombieInfo);
        deaf.zombieInfo.canHear = false;
        Host.RunSeconds(2f);   // the pistol is drawn
        // At 55 units the skin is hidden, so only gunfire can draw this zombie to the player.
        Assert.False(far.GetComponentInChildren<VisibleZombie>().renderSkin.enabled);   // hidden beyond 50
        Program.Run("key Fire1 down");
        Host.Step(5);
        Program.Run("key Fire1 up");
        Assert.True(far.playerSpoted);
        Assert.Same(player.transform, far.target);
        Assert.False(deaf.playerSpoted);

        // Seen from the world's origin the two positions lie far apart; from the player's facing, within its view.
        player.transform.position = new Vector3(0f, 0f, -3f);
        // Seen from the player at (0, 0, -3), this zombie is 7 across and 15 ahead, about 16.6
        // units away and about 25 degrees to the right. The other two are more than 58 units away.
        Zombie near = Legacy(Scenes.LegacyZombiePrefab, new Vector3(7f, 0f, 12f));
        Host.Step(3);
        Assert.Equal(0f, player.transform.eulerAngles.y);
        Program.Run("key Q down");
        Program.Run("key Q up");
        // Forty frames let the Q turn finish. The yaw must end within 2 degrees of the direction
        // to the zombie's centre, and past 20 degrees, so it turned toward the near one.
        Host.Step(40);
        Vector3 to = near.GetComponentInChildren<VisibleZombie>().centre.position - player.transform.position;
        Assert.InRange(Mathf.DeltaAngle(player.transform.eulerAngles.y, Quaternion.LookRotation(to).eulerAngles.y), -2f, 2f);
        Assert.True(player.transform.eulerAngles.y > 20f);

        // One frame after ClearZombies, the list is empty and all three zombies compare as
        // destroyed.
        Zombie.ClearZombies();
        Host.Step();
        Assert.Empty(Zombie.zombies);
        Assert.False(far || deaf || near);
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void LegacyBoneMonsterRisesAfterThreeSecondsInItsBandAndFiresProjectiles()
    {
        PlayerHealth player = Level();
        // The bone monster is placed 10 units from the player, inside its band.
        Zombie monster = Legacy(Scenes.LegacyBoneMonsterPrefab, new Vector3(0f, 0f, 10f));
        Animator animator = monster.GetComponentInChildren<Animator>();
        Host.RunSeconds(2.8f);
        // At 2.8 s Rise is still off and by 3.2 s it is on, which brackets the three-second delay.
        Assert.False(animator.GetBool("Rise"));
        Host.RunSeconds(0.4f);
        Assert.True(animator.GetBool("Rise"));
        Host.RunSeconds(0.6f);
        Assert.NotNull(Object.FindObjectOfType<Projectile>());
        Assert.True(Until(() => player.currentHealth < 100f, 3f));
        Assert.True(player.currentHealth <= 60.1f);   // at least its 40 a projectile
        Assert.True(Played("bone_scream") > 0);

        // Moving the player 20 units behind the monster takes it out of the band, and within two
        // frames Rise is cleared again.
        player.transform.position = monster.transform.position + new Vector3(0f, 0f, -20f);   // out of its band
        Host.Step(2);
        Assert.False(animator.GetBool("Rise"));
        Assert.Empty(Host.Exceptions);
    }
}
