/*
 * Checks that saved volumes pass between PlayerPrefs, GlobalSettings and the playing sources
 * across scene loads. It also checks that one-shot and collision sounds are scaled, placed and
 * removed, and that collision sounds stay silent in a level's first second.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class AudioSettingsTests
{
    /// <summary>
    /// Finds the AudioSource on the loaded scene's MusicManager, so a scene holding one must be
    /// loaded first.
    /// </summary>
    static AudioSource Music() { return Object.FindObjectOfType<MusicManager>().GetComponent<AudioSource>(); }

    [Fact]
    public void SavedVolumesAreReadBackAndTheMusicLoopsAtThemAndSettingsShowTheMouseControl()
    {
        Scenes.Register();
        Host.LoadScene(Scenes.Menu);
        Host.Step();
        // The -1 default would come back only if the key had never been written.
        Assert.Equal(0.5f, PlayerPrefs.GetFloat("MusicVolume", -1));   // the settings asset's defaults, saved
        AudioSource music = Music();
        Assert.True(music.isPlaying && music.loop);
        Assert.Equal("Music", music.clip.name);
        Assert.Equal(0.5f, music.volume);
        Assert.False(music.mute);
        Program.Run("click SettingsButton");
        Assert.True(Scenes.Hud("MouseSensitivity").activeInHierarchy);
        Assert.False(Scenes.Hud("TouchSensitivity").activeSelf);

        PlayerPrefs.SetFloat("MusicVolume", 0);
        PlayerPrefs.SetFloat("SoundVolume", 0.4f);
        Host.LoadScene(Scenes.Level);
        Host.Step();
        // A saved music volume of 0 shows up on the next load as a muted music source.
        Assert.True(Music().mute);
        Assert.Equal(0.4f, GlobalSettings.SoundVolume);
        AudioSource shot = SoundManager.PlayClip(Scenes.Sound("Shot", 0.5f), Vector3.one, volume: 0.5f);
        // The clip volume of 0.5 times the saved sound volume of 0.4 gives 0.2.
        Assert.Equal(0.2f, shot.volume, 4);
        Assert.Equal(Vector3.one, shot.transform.position);
        // The 0.6 s run outlasts the 0.5 s given when the shot clip was made.
        Host.RunSeconds(0.6f);
        Assert.False(shot);   // a one-shot goes when its clip ends

        Scenes.Register();   // no settings object: the sound manager's read makes one
        PlayerPrefs.SetFloat("SoundVolume", 0.3f);
        // The scene holds only a SoundManager node, so GlobalSettings is first read with no other
        // manager loaded.
        Host.RegisterScene("Bare", () => Scenes.Wake(Scenes.Node("Sound", null, typeof(SoundManager))));
        Host.LoadScene("Bare");
        Assert.Empty(Host.Exceptions);
        Assert.Equal(0.3f, GlobalSettings.SoundVolume);
        Assert.True(GlobalSettings.MusicEnabled);
    }

    [Fact]
    public void CollisionSoundsWaitOutTheLevelsFirstSecondAndRandomClipsReportTheirPick()
    {
        Scenes.Register();
        Host.RegisterScene("Drops", () =>
        {
            Scenes.Managers();
            GameObject ground = Scenes.Node("Ground");
            ground.AddComponent<BoxCollider>().size = new Vector3(20, 1, 20);
            ground.transform.position = new Vector3(0, -0.5f, 0);
            foreach (float height in new[] { 1f, 9f })   // lands after 0.45 s and after 1.35 s
            {
                GameObject box = Scenes.Node("Box" + height, ground.transform, typeof(BoxCollider), typeof(Rigidbody), typeof(CollisionSoundEmitter));
                box.transform.position = new Vector3(height, height, 0);
                box.GetComponent<CollisionSoundEmitter>().clips = Scenes.Sounds("Bump" + height, 1);
            }
            Scenes.Wake(ground);
        });
        Host.LoadScene("Drops");
        // Both boxes have landed by 1.5 s. Clip names are the Bump prefix, the height and the clip
        // index, so Bump10 belongs to the low box and Bump90 to the high one.
        Host.RunSeconds(1.5f);
        Assert.DoesNotContain(AudioSource.Played, c => c.name == "Bump10");
        AudioClip late = Assert.Single(AudioSource.Played, c => c.name == "Bump90");
        // The late bump plays fully 3D with a maximum distance of 500.
        AudioSource bump = Object.FindObjectsOfType<AudioSource>().Single(a => a.clip == late);
        Assert.Equal(1f, bump.spatialBlend);
        Assert.Equal(500f, bump.maxDistance);

        AudioSource source;
        AudioClip[] clips = Scenes.Sounds("Any", 3);
        // The returned index points into the given array at the clip the out source plays.
        int i = SoundManager.PlayRandomClip(clips, Vector3.zero, out source);
        Assert.Same(clips[i], source.clip);
    }
}
