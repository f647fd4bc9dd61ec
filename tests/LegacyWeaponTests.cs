/*
 * Plays the legacy weapons on the legacy level, which PlayerTests.Level(true) loads;
 * AmmoChooseLegacy.Instance then gives their WeaponShoot scripts in ws and their animations in
 * Anims, in slot order. FireUntil holds fire until a magazine count is reached, so the number of
 * shots is set by the count rather than by time, and Hud reads the HUD texts. Later tests build an
 * animator-driven switcher and an animation controller by hand, check that an ammo pickup stops at
 * the cap, and load items by id from Resources.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The legacy weapons (pistol, mp5, shotgun, rifle, crowbar) on the player of the example's legacy level.
public class LegacyWeaponTests
{
    static AmmoChooseLegacy Level() { PlayerTests.Level(true); return AmmoChooseLegacy.Instance; }
    static string Hud(string name) { return Scenes.Hud(name).GetComponent<Text>().text; }
    /// <summary>
    /// Holds fire until the magazine shows count, failing after 200 frames, then releases and steps
    /// twice before the caller reads the HUD.
    /// </summary>
    static void FireUntil(WeaponShoot ws, int count)
    {
        Input.Hold("Fire1", true);
        Assert.True(WeaponTests.Until(() => ws.countBullets == count, 200));
        Input.Hold("Fire1", false);
        Host.Step(2);
    }

    [Fact]
    public void LegacyGunFiresWithFalloffDrawsZombiesAndShowsItsCounts()
    {
        WeaponShoot pistol = Level().ws[0];
        // One shot takes the magazine from 12 to 11 while the reserve stays at 48.
        Explosive target = WeaponTests.Target(new Vector3(0, 1.6f, 30));
        // Both a legacy zombie and a newer enemy, placed far away, must notice the shot.
        GameObject zombie = Object.Instantiate(Scenes.LegacyZombiePrefab, new Vector3(40, 0, 40), Quaternion.identity);
        GameObject enemy = Object.Instantiate(Scenes.EnemyPrefab, new Vector3(30, 0, 30), Quaternion.identity);
        zombie.SetActive(true);
        enemy.SetActive(true);
        FireUntil(pistol, 11);
        Assert.Equal(987f, target.health);   // 25 at 29.65 from the gun: (50 + 5 - 29.65) / 50
        Assert.Equal(new[] { "11", "48" }, new[] { Hud("BulletsCount"), Hud("BulletsAll") });
        Assert.True(zombie.GetComponent<Zombie>().playerSpoted);
        Assert.True(enemy.GetComponent<RE2EnemyBase>().Controller.IsTargetPlayer);
    }

    [Fact]
    public void LegacyGunsReloadFullOrShellByShellAndFiringBreaksTheShellsOff()
    {
        AmmoChooseLegacy c = Level();
        // Two shots leave 10 rounds. A full reload draws 2 from the reserve of 48, giving 12 and
        // 46.
        FireUntil(c.ws[0], 10);
        PlayerTests.Press("R");
        Assert.True(c.Anims[0].IsPlaying("pistol_reload"));
        Host.RunSeconds(1);
        Assert.Equal(new[] { "12", "46" }, new[] { Hud("BulletsCount"), Hud("BulletsAll") });

        // Slot 2 is the shotgun; 60 frames pass before it is fired.
        Program.Run("click LegacyWeapon2");
        Host.Step(60);
        WeaponShoot shotgun = c.ws[2];
        FireUntil(shotgun, 4);
        Host.RunSeconds(0.5f);
        PlayerTests.Press("R");
        // The reload loads shells one at a time: going from 4 to 5 leaves the reserve at 23.
        Assert.True(WeaponTests.Until(() => shotgun.countBullets == 5, 100));
        Assert.Equal(23, shotgun.allBullets);
        // Firing during the reload breaks it off. After the shot, two more seconds load nothing,
        // so the counts stay at 4 and 23.
        Input.Hold("Fire1", true);
        Assert.True(WeaponTests.Until(() => shotgun.countBullets == 4, 30));
        Input.Hold("Fire1", false);
        Host.RunSeconds(2);
        Assert.Equal(new[] { 4, 23 }, new[] { shotgun.countBullets, shotgun.allBullets });
    }

    [Fact]
    public void LegacyMeleeDeals100At3CheatKeepsAmmoAndTheGunDropsOnDeath()
    {
        WeaponShoot pistol = Level().ws[0];
        Explosive target = WeaponTests.Target(Vector3.zero);
        Host.RunSeconds(1);
        foreach (float front in new[] { 3.1f, 2.9f })   // the box's near face
        {
            // The target sits 0.5 units past front, so its near face is at front: at 2.9 the
            // strike deals 100, at 3.1 nothing.
            target.transform.position = new Vector3(0, 1.6f, front + 0.5f);
            PlayerTests.Press("F");
            Host.Step(30);
            Assert.Equal(front < 3 ? 900f : 1000f, target.health);
        }
        // With infinite ammo, a second of firing keeps the magazine at 12 while the target still
        // takes damage. The finally block resets the cheat.
        Cheats.infinityAmmo = true;
        try
        {
            Input.Hold("Fire1", true);
            Host.RunSeconds(1);
            Input.Hold("Fire1", false);
        }
        finally { Cheats.infinityAmmo = false; }
        Assert.Equal(12, pistol.countBullets);
        Assert.True(target.health < 900);

        // At zero health the pistol is unparented and its rigidbody is made non-kinematic.
        PlayerHealth.Instance.currentHealth = 0;
        Host.Step(2);
        Assert.Null(pistol.transform.parent);
        Assert.False(pistol.GetComponent<Rigidbody>().isKinematic);
    }

    [Fact]
    public void LegacySwitchingShowsOneWeaponAndAnimatesIt()
    {
        AmmoChooseLegacy c = Level();
        Program.Run("click LegacyWeapon2");
        // Only the shotgun is both active and enabled.
        Assert.Equal(new[] { false, false, true, false, false }, c.ws.Select(w => w.gameObject.activeSelf && w.enabled));
        Assert.True(c.Anims[2].IsPlaying("shotgun_start"));
        Host.RunSeconds(1.2f);
        Assert.True(c.Anims[2].IsPlaying("shotgun_idle") && !c.Anims[2].IsPlaying("shotgun_start"));
        Program.Run("key Fire1 down");
        Host.Step(5);
        Assert.True(c.Anims[2].IsPlaying("shotgun_shot"));
        Program.Run("key Fire1 up");
        Host.Step(20);   // no shots queued up while held play on after the idle
        Assert.False(WeaponTests.Until(() => c.Anims[2].IsPlaying("shotgun_shot"), 150));

        Program.Run("click LegacyWeapon4");
        Host.Step(60);
        // Strikes continue until both crowbar clips have been seen, up to 20 tries.
        var swings = new System.Collections.Generic.HashSet<string>();
        for (int i = 0; i < 20 && swings.Count < 2; i++)
        {
            PlayerTests.Press("Fire1");
            Host.Step(60);
            swings.Add(c.currentCrowbarClip.name);
        }
        Assert.Equal(new[] { "crowbar_strike", "crowbar_strike2" }, swings.OrderBy(s => s));
    }

    [Fact]
    public void AnimatorSwitcherShowsOneWeaponAndTheAnimationControllerFindsItsClips()
    {
        WeaponShoot[] ws = Level().ws;
        // The switcher gets two animators, named Pistol and Shotgun, whose bones are the legacy
        // pistol and shotgun objects.
        GameObject root = Scenes.Node("Switcher"), gun = Scenes.Node("Gun", null, typeof(WeaponAnimationController));
        AmmoChoose c = root.AddComponent<AmmoChoose>();
        c.NameWeapon = new[] { "Pistol", "Shotgun" };
        c.Anims = c.NameWeapon.Select(n => Scenes.Node(n, root.transform, typeof(Animator)).GetComponent<Animator>()).ToArray();
        c.AmmunitionSkin = c.Anims.Select(a => a.gameObject).ToArray();
        c.AmmunitionBone = new[] { ws[0].gameObject, ws[2].gameObject };
        // choosedAmmo 1 starts on the shotgun: its skin and bone are shown, and its animator has
        // Shotgun and Browning set but not Pistol.
        c.choosedAmmo = 1;
        Animation anim = Scenes.Node("pistol", gun.transform, typeof(Animation)).GetComponent<Animation>();
        // The clips are named pistol_ plus each role, and the controller is expected to map each
        // role to its clip.
        string[] roles = { "idle", "shot", "reload", "strike", "start" };
        foreach (string r in roles) anim.AddClip(Scenes.Clip("pistol_" + r), "pistol_" + r);
        var weapon = new WeaponAnimationController.AnimatedWeapon { obj = anim.gameObject };
        gun.GetComponent<WeaponAnimationController>().weapons = new[] { weapon };
        Scenes.Wake(root, gun);
        Host.Step();
        System.Func<bool[]> shown = () => c.AmmunitionSkin.Concat(c.AmmunitionBone).Select(g => g.activeSelf).ToArray();
        Assert.Equal(new[] { false, true, false, true }, shown());
        Assert.Equal(new[] { false, true, true }, new[] { "Pistol", "Shotgun", "Browning" }.Select(c.Anims[1].GetBool));
        c.SwitchToWeapon(0);
        Assert.Equal(new[] { true, false, true, false }, shown());
        Assert.True(c.Anims[0].GetBool("Pistol") && !c.Anims[0].GetBool("Shotgun"));

        // Past its first five entries, the strings list maps each role to its clip, with shot
        // listed as shoot.
        Assert.Equal(roles.Select(r => (r == "shot" ? "shoot" : r) + ": pistol_" + r), weapon.strings.Skip(5));
        WeaponAnimationController.Instance.Shoot(true);
        Assert.True(anim.IsPlaying("pistol_shot"));
        Host.RunSeconds(1.5f);   // held: the shot repeats until Shoot(false)
        Assert.True(anim.IsPlaying("pistol_shot"));
        // After Shoot(false), the shot clip is no longer playing 1.5 s later.
        WeaponAnimationController.Instance.Shoot(false);
        Host.RunSeconds(1.5f);
        Assert.False(anim.IsPlaying("pistol_shot"));
    }

    [Fact]
    public void AmmoAddsUpToTheCapAndItemsComeByIdFromResources()
    {
        WeaponShoot pistol = Level().ws[0];
        // With 30 rounds in reserve, the 30-round box would give 60, but the reserve ends at the
        // cap of 48.
        pistol.AllBullets = 30;
        Program.Run("axis Horizontal -0.5");   // to the AmmoBox (30 rounds) at (-3, 6)
        Program.Run("axis Vertical 1");
        Assert.True(WeaponTests.Until(() => !GameObject.Find("AmmoBox"), 80));
        Assert.Equal(48, pistol.allBullets);
        Assert.Equal("48", Hud("BulletsAll"));

        AmmoItemDatabase.LoadDatabase();
        AmmoItemDatabase.ClearDatabase();   // this engine's Resources, not a previous test's
        // Pistol id 1 and zombie id 1 load named prefabs, and gun id 2 loads nothing. The zombie
        // list has one entry per registered enemy info.
        Assert.Equal("Beretta(Clone)", AmmoItemDatabase.GetItemPistol(1).name);
        Assert.Null(AmmoItemDatabase.GetItemGun(2));
        Assert.Equal("FastZombie(Clone)", AmmoItemDatabase.GetZombie(1).name);
        Assert.Equal(Scenes.EnemyInfos.Count, AmmoItemDatabase.GetAllZombies().Count);
        GlobalSettings.Instanse.glSettings.WeaponChoosedArrayId[1] = 1;   // the pistol chosen: Beretta; the gun: MP5
        // The mount holds both spawners. After a frame, its children are the chosen pistol and
        // then the chosen gun.
        GameObject mount = Scenes.Node("Mount", null, typeof(PistolSpawn), typeof(GunSpawn));
        Scenes.Wake(mount);
        Host.Step();
        Assert.Equal(new[] { "Beretta(Clone)", "MP5(Clone)" }, mount.transform.Cast<Transform>().Select(t => t.name));
    }
}
