/*
 * Drives the player in the campaign level with simulated axis and key input, then checks movement,
 * look limits, walk animation, step sounds, damage effects and deaths. Level loads the scene, with
 * the legacy flag on only during the load, and settles it for 30 frames. Sounds cuts
 * AudioSource.Played at a count taken before an action, so each check sees only the clips that
 * action produced.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// The player in the example's campaign level (the bridge, the player at the origin facing +z).
public class PlayerTests
{
    internal static PlayerHealth Level(bool legacy = false)
    {
        Scenes.LegacyLevel = legacy;
        Scenes.Register();
        Host.LoadScene(Scenes.Level);
        Scenes.LegacyLevel = false;
        // Thirty frames give the level's objects time to start and settle before a test moves the
        // player.
        Host.Step(30);
        return PlayerHealth.Instance;
    }

    internal static void Press(string key) { Program.Run("key " + key + " down"); Program.Run("key " + key + " up"); }
    /// <summary>
    /// Returns the names of clips played after the first `from` entries.
    /// </summary>
    static string[] Sounds(int from) { return AudioSource.Played.Skip(from).Select(c => c.name).ToArray(); }

    [Fact]
    public void PlayerWalksTurnsAndLooksWithinLimits()
    {
        PlayerHealth player = Level();
        Transform cam = Camera.main.transform;
        Animation walk = player.GetComponentInChildren<WalkAnimationCharacter>().GetComponent<Animation>();
        int sounds = AudioSource.Played.Count;
        var clips = new System.Collections.Generic.List<string>();
        Program.Run("axis Vertical 1");
        // Sixty frames of forward input move the player about 6 along z. Each frame records the
        // walk clip playing, and only when it differs from the last one recorded, so the list
        // holds the alternation rather than one entry per frame.
        for (int i = 0; i < 60; i++)
        {
            Host.Step();
            string playing = new[] { "WalkLeft", "WalkRight" }.FirstOrDefault(walk.IsPlaying);
            if (playing != null && clips.LastOrDefault() != playing) clips.Add(playing);
        }
        Program.Run("axis Vertical 0");
        Assert.InRange(player.transform.position.z, 5.8f, 6.2f);
        Assert.Equal(new[] { "WalkLeft", "WalkRight", "WalkLeft" }, clips);
        Assert.InRange(Sounds(sounds).Count(s => s.StartsWith("Step")), 3, 4);

        // Ten frames of Mouse X at 1 turn the player to a yaw of 30.
        Program.Run("axis Mouse X 1");
        Host.Step(10);
        Program.Run("axis Mouse X 0");
        Assert.Equal(30f, player.transform.eulerAngles.y, 1);
        Program.Run("axis Mouse Y 1");
        Host.RunSeconds(2);
        // Holding Mouse Y up pitches the camera to 300, which is -60, and holding it down stops at
        // 60. Longer input does not go past these limits.
        Assert.Equal(300f, cam.localEulerAngles.x, 1);   // up to the limit of -60
        Program.Run("axis Mouse Y -1");
        Host.RunSeconds(3);
        Program.Run("axis Mouse Y 0");
        Assert.Equal(60f, cam.localEulerAngles.x, 1);
    }

    [Fact]
    public void DamageRegrowsDarkensBeatsAndKillsOnce()
    {
        PlayerHealth player = Level();
        AudioSource[] beats = player.GetComponentInChildren<HeartBeat>().beats;
        int sounds = AudioSource.Played.Count;
        // A 40 drop plays one damage clip, one vibration, an overlay alpha of 0.4 and unmutes the
        // first heartbeat only. One second later health has regrown from 60 to about 65.
        player.currentHealth -= 40;
        Host.Step();
        Assert.Contains(Sounds(sounds), s => s.StartsWith("PlayerDamage"));
        Assert.Single(Host.Vibrations);
        Assert.Equal(0.4f, player.healthImage.color.a, 2);
        Assert.Equal(new[] { false, true, true }, beats.Select(b => b.mute));
        Host.RunSeconds(1);
        Assert.Equal(65f, player.currentHealth, 0);
        // At 40 health the middle beat plays, and at 20 the last one plays while the overlay
        // pulses above 0.8 alpha.
        player.currentHealth = 40;
        Host.Step();
        Assert.Equal(new[] { true, false, true }, beats.Select(b => b.mute));
        player.currentHealth = 20;
        Host.RunSeconds(0.5f);
        Assert.Equal(new[] { true, true, false }, beats.Select(b => b.mute));
        Assert.True(player.healthImage.color.a > 0.8f, "pulse " + player.healthImage.color.a);

        int deaths = RE2GameManager.DeathsTotal;
        sounds = AudioSource.Played.Count;
        // Zero health kills the player once: the deaths total rises by one with a single scream,
        // and the controls and hands are switched off. The lose panel appears after about a
        // second.
        player.currentHealth = 0;
        Host.Step(5);
        Assert.False(player.Alive);
        Assert.Equal(deaths + 1, RE2GameManager.DeathsTotal);
        Assert.Single(Sounds(sounds), s => s.StartsWith("deathScream"));
        Assert.False(CharacterControl.Instanse.enabled || CameraRotate.Instanse.enabled || WalkAnimationCharacter.Instanse.enabled);
        Assert.False(player.Hands.activeSelf);
        Assert.False(Scenes.Hud("LosePanel").activeInHierarchy);
        Host.RunSeconds(1.1f);
        Assert.True(Scenes.Hud("LosePanel").activeInHierarchy);
        // The total is read again after the panel appears, to show that the death is counted only
        // once.
        Assert.Equal(deaths + 1, RE2GameManager.DeathsTotal);
    }

    [Fact]
    public void FallingOffTheBridgeOrIntoTheDeathTriggerKills()
    {
        // Each direction reloads the level and gives the player up to 200 frames to die. Going
        // sideways must end below y 0, and going backward must die before z -11.
        foreach (string axis in new[] { "Horizontal 1", "Vertical -1" })   // off the side; back into the trigger at z -12
        {
            PlayerHealth player = Level();
            int sounds = AudioSource.Played.Count;
            Program.Run("axis " + axis);
            for (int i = 0; i < 200 && player.Alive; i++) Host.Step();
            Assert.False(player.Alive, axis);
            Assert.Contains(Sounds(sounds), s => s.StartsWith("fallScream"));
            Assert.True(axis.StartsWith("H") ? player.transform.position.y < 0 : player.transform.position.z > -11, axis);
        }
    }
}
