/*
 * Tests the weapon system of the example's level and arena through player input and HUD clicks.
 * They cover building the loadout and switching past unusable weapons, loading a saved loadout,
 * and choosing impact effects. They also check firearm damage falloff and reloads, shotgun
 * shell-by-shell reloads, grenades, rockets, melee and the arena's refill box. Target builds an
 * Explosive box whose health drop shows the damage taken. Until steps frames until a condition
 * holds, and Ammo reads a weapon as [clip, reserve].
 */
using System;
using System.Linq;
using RE2WeaponSystem;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;
using S = RE2WeaponSystem.RE2Weapon.RE2WeaponStates;

// The current weapon system in the example's level (camera at (0, 1.6, 0) looking along +z) and arena.
public class WeaponTests
{
    /// <summary>
    /// Loads the level through PlayerTests and returns the weapon manager singleton.
    /// </summary>
    static RE2WeaponManager Level() { PlayerTests.Level(); return RE2WeaponManager.instance; }

    /// Through the HUD's weapon chooser, as the player does; waits for the draw to end.
    static RE2Weapon Equip(int slot)
    {
        Program.Run("click WeaponChooseButton");
        Program.Run("click WeaponSlot" + slot);
        Host.Step(30);
        return RE2WeaponManager.instance.currentWeapon;
    }

    /// A shootable box (Explosive, so hits and blasts show in its health).
    internal static Explosive Target(Vector3 at, Vector3? size = null, params Type[] more)
    {
        // The extra component types in more are added with the node, before its collider and
        // Explosive.
        GameObject go = Scenes.Node("Target", null, more);
        go.AddComponent<BoxCollider>().size = size ?? Vector3.one;
        go.transform.position = at;
        Explosive ex = go.AddComponent<Explosive>();
        // With health at 1000, each damage assertion reads as 1000 minus what was dealt.
        ex.health = 1000;
        Scenes.Wake(go);
        return ex;
    }

    /// <summary>
    /// Steps at most frames times, stopping early once done is true. The final done() call lets a
    /// condition reached on the last step still count; with frames 0 it only checks once.
    /// </summary>
    internal static bool Until(Func<bool> done, int frames)
    {
        for (int i = 0; i < frames && !done(); i++) Host.Step();
        return done();
    }

    static int[] Ammo(RE2Weapon w) { return new[] { w.weaponSettings.CurrentClipBulletsCount, w.weaponSettings.CurrentBulletsCount }; }
    /// <summary>
    /// A spawned effect is recognised by the clone name Unity gives an instantiated prefab.
    /// </summary>
    static bool Shown(string effect) { return Object.FindObjectsOfType<WFX_AutoDestructShuriken>().Any(e => e.name == effect + "(Clone)"); }
    static bool[] Active(RE2WeaponManager m) { return m.weapons.Select(w => w.gameObject.activeSelf).ToArray(); }

    [Fact]
    public void LoadoutIsBuiltUnderTheHandsAndSwitchingSkipsUnusableWeapons()
    {
        RE2WeaponManager m = Level();
        Assert.Equal("browning machete benelli grenade rpg", string.Join(" ", m.weapons.Select(w => w.name.Replace("(Clone)", ""))));
        Assert.All(m.weapons, w => Assert.Same(m.transform, w.transform.parent));
        Assert.Equal(new[] { true, false, false, false, false }, Active(m));
        Assert.True(Scenes.Hud("MeleeButton").activeSelf);
        // With the grenade slot unusable, choosing slot 3 ends on the rocket launcher in slot 4.
        m.weapons[3].useAble = false;
        Assert.Same(m.weapons[4], Equip(3));
        Assert.Equal(new[] { false, false, false, false, true }, Active(m));
        Assert.False(Scenes.Hud("MeleeButton").activeSelf);   // the rocket launcher has no melee
        m.weapons.ForEach(w => w.useAble = false);
        Assert.Same(m.weapons[4], Equip(0));   // none usable: the one in hand stays
    }

    [Fact]
    public void SavedLoadoutLoadsStrayWeaponsGoAndImpactsFollowTheSurface()
    {
        Level();
        // The saved IDs build a two-weapon loadout, ak then benelli, and weaponCurrentId 1 selects
        // the benelli.
        RE2SaveManager.Instance.savedState = new RE2SaveManager.SavedState { level = Scenes.Level, weaponIDs = new[] { 5, 2 }, weaponCurrentId = 1 };
        RE2SaveManager.Instance.hasGameToLoad = true;
        Host.LoadScene(Scenes.Level);
        // A weapon instantiated outside the loadout is expected to be destroyed, which Unity's
        // overloaded bool check on stray reports as false.
        RE2Weapon stray = Object.Instantiate(Scenes.Weapons[0]);
        stray.gameObject.SetActive(true);
        Host.Step(30);
        RE2WeaponManager m = RE2WeaponManager.instance;
        Assert.Equal(new[] { "ak(Clone)", "benelli(Clone)" }, m.weapons.Select(w => w.name));
        Assert.Same(m.weapons[1], m.currentWeapon);
        Assert.False(stray);
        GameObject enemy = Object.Instantiate(Scenes.EnemyPrefab, new Vector3(0, 0, 30), Quaternion.identity);
        enemy.SetActive(true);
        // Tag Metal, Car layer, an enemy, anything else.
        Assert.Equal(new[] { Scenes.ImpactMetal, Scenes.ImpactMetal, Scenes.ImpactZombie, Scenes.ImpactOther },
            new[] { GameObject.Find("Barrel"), GameObject.Find("Body"), enemy, GameObject.Find("Crate") }.Select(g => m.GetImpact(g.transform)));
        Host.LoadScene(Scenes.Arena);   // the save still pending: the arena's own loadout starts on its first weapon
        Host.Step(30);
        Assert.Same(RE2WeaponManager.instance.weapons[0], RE2WeaponManager.instance.currentWeapon);
    }

    [Fact]
    public void FirearmHitsWhatTheCameraAimsAtWithFalloffFlashAndImpact()
    {
        RE2Weapon gun = Level().currentWeapon;
        // The box sits 40 m ahead at camera height, so the straight shot hits it.
        Explosive target = Target(new Vector3(0, 1.6f, 40));
        GameObject flash = gun.GetComponentInChildren<RE2WeaponMuzzle>().Muzzle;
        Program.Run("key Fire1 down");
        Assert.Equal(992f, target.health);   // 20 at 39.7 from the gun: Clamp01(0.1 + (55 - 39.7) / 50) = 0.41
        // One shot takes the clip from 12 to 11.
        Assert.Equal(11, Ammo(gun)[0]);
        Assert.True(flash.activeSelf && Shown("ImpactOther"));
        Program.Run("key Fire1 up");
        Host.RunSeconds(0.35f);
        Assert.False(flash.activeSelf);
        Program.Run("key Fire1 down");
        // Fire1 stays held, so shots continue until the clip is empty, within 300 frames.
        Assert.True(Until(() => Ammo(gun)[0] == 0, 300));
        Program.Run("key Fire1 up");
        Host.RunSeconds(1.5f);
        // An empty clip reloads without R being pressed.
        Assert.Equal(new[] { 12, 48 }, Ammo(gun));
    }

    [Fact]
    public void FirearmHitsEnemiesZombiesAndCarsForATenthReloadsOnRequestAndMeleeReaches2_3()
    {
        RE2Weapon gun = Level().currentWeapon;
        RE2Car car = Object.FindObjectOfType<RE2Car>();
        GameObject enemy = Object.Instantiate(Scenes.EnemyPrefab, new Vector3(3, 0, 20), Quaternion.identity);
        GameObject zombie = Object.Instantiate(Scenes.LegacyZombiePrefab, new Vector3(-3, 0, 12), Quaternion.identity);
        enemy.SetActive(true);
        zombie.SetActive(true);
        Host.Step();
        foreach (GameObject aim in new[] { GameObject.Find("Body"), enemy, zombie })
        {
            // The enemy and zombie are aimed at one unit above their origin; the car body is aimed
            // at directly.
            Camera.main.transform.LookAt(aim.transform.position + (aim == enemy || aim == zombie ? Vector3.up : Vector3.zero));
            PlayerTests.Press("Fire1");
            Host.RunSeconds(0.35f);
        }
        Assert.Equal(298.1f, car.health, 2);   // 19 at 12.9, a tenth of it
        Assert.Equal(84, enemy.GetComponent<RE2EnemyBase>().health);   // 16 at 19.9
        Assert.Equal(81, zombie.GetComponent<Zombie>().hp);   // 19 at 12.4
        PlayerTests.Press("R");
        Assert.Equal(S.Reloading, gun.State);
        Host.RunSeconds(1.1f);
        // Three shots left the clip at 9, so the reload takes 3 rounds from the reserve to fill it
        // back to 12.
        Assert.Equal(new[] { 12, 57 }, Ammo(gun));

        Camera.main.transform.rotation = Quaternion.identity;
        Explosive target = Target(Vector3.zero);
        foreach (float front in new[] { 2.4f, 2.2f })   // the box's near face
        {
            // The unit box's near face is half a unit in front of its centre, so front is the
            // melee distance tested. At 2.2 it takes 20 damage; at 2.4 it is out of reach.
            target.transform.position = new Vector3(0, 1.6f, front + 0.5f);
            PlayerTests.Press("F");
            Host.Step(30);
            Assert.Equal(front < 2.3f ? 980f : 1000f, target.health);
        }
        // Melee spends no ammunition.
        Assert.Equal(12, Ammo(gun)[0]);
        PlayerTests.Press("Fire1");
        Host.RunSeconds(0.35f);
        Input.Hold("R", true);   // reload and melee in one frame: the melee cuts the reload off
        PlayerTests.Press("F");
        Input.Hold("R", false);
        Host.RunSeconds(1.1f);
        // The shot spent one round, and the cut-off reload took nothing from the reserve.
        Assert.Equal(new[] { 11, 57 }, Ammo(gun));
    }

    [Fact]
    public void ShotgunLoadsShellsOneByOneAndFiringBreaksTheReloadOff()
    {
        Level();
        RE2Weapon shotgun = Equip(2);
        Input.Hold("Fire1", true);
        Assert.True(Until(() => Ammo(shotgun)[0] == 4, 100));
        Input.Hold("Fire1", false);
        Assert.True(Until(() => shotgun.State == S.Idle, 60));
        PlayerTests.Press("R");
        // R loads shells one at a time, so the clip goes from 4 to 5 in single steps.
        Assert.True(Until(() => Ammo(shotgun)[0] == 5, 150));
        Assert.Equal(29, Ammo(shotgun)[1]);
        Input.Hold("Fire1", true);
        Assert.True(Until(() => shotgun.State == S.Shoot, 30));
        Input.Hold("Fire1", false);
        Host.RunSeconds(2);
        // Fire broke the reload off. The shot spent a shell, and the reserve stayed at 29 because
        // no further shell went in.
        Assert.Equal(new[] { 4, 29 }, Ammo(shotgun));
        Assert.Equal(S.Idle, shotgun.State);
        // Put away with one shell of three in, it comes back to an ordinary reload that fire does not break.
        PlayerTests.Press("Fire1");
        Assert.True(Until(() => shotgun.State == S.Idle, 60));
        PlayerTests.Press("R");
        Assert.True(Until(() => Ammo(shotgun)[0] == 4, 150));
        Equip(0);
        Assert.Same(shotgun, Equip(2));
        PlayerTests.Press("R");
        Host.RunSeconds(0.3f);
        Input.Hold("Fire1", true);
        Host.Step(5);
        Input.Hold("Fire1", false);
        Assert.Equal(S.Reloading, shotgun.State);
        Assert.True(Until(() => shotgun.State == S.Idle, 150));
        // Across both reloads the clip went from 3 to 6 and the reserve from 29 to 26, and holding
        // Fire1 did not stop the second reload.
        Assert.Equal(new[] { 6, 26 }, Ammo(shotgun));
        // Melee breaks a shell reload off too: no shell goes in during or after the swing.
        for (int shot = 0; shot < 2; shot++) { PlayerTests.Press("Fire1"); Assert.True(Until(() => shotgun.State == S.Idle, 60)); }
        PlayerTests.Press("R");
        Assert.True(Until(() => Ammo(shotgun)[0] == 5, 150));
        PlayerTests.Press("F");
        Host.RunSeconds(2);
        // The swing left clip and reserve at 5 and 25, where they stood when it began.
        Assert.Equal(new[] { 5, 25 }, Ammo(shotgun));
        Assert.Equal(S.Idle, shotgun.State);
    }

    [Fact]
    public void GrenadeExplodesOnItsFuseHurtsAndPushesAndTheLastOneGivesThePreviousWeaponBack()
    {
        RE2WeaponManager m = Level();
        RE2Weapon grenade = Equip(3);
        Explosive near = Target(new Vector3(2, 0.5f, 7.2f), null, typeof(Rigidbody));
        PlayerTests.Press("Fire1");
        // At 3.2 s the grenade is still in flight and the target undamaged; by 3.6 s it has
        // exploded.
        Host.RunSeconds(3.2f);
        RE2WeaponGrenadeFlying flying = Object.FindObjectOfType<RE2WeaponGrenadeFlying>();
        Assert.True(flying && flying.transform.position.z > 5, "thrown forward");
        Assert.Equal(1000f, near.health);
        Host.RunSeconds(0.4f);
        Assert.False(flying);
        Assert.True(Shown("Explosion"));
        Assert.InRange(near.health, 900f, 999f);
        // The target lies at +x from the blast, so a positive x velocity shows it was pushed
        // outward.
        Assert.True(near.GetComponent<Rigidbody>().velocity.x > 0, "pushed away");
        Assert.Equal(new[] { 1, 2 }, Ammo(grenade));
        // With the reserve emptied, the next throw is the last grenade.
        grenade.weaponSettings.CurrentBulletsCount = 0;
        PlayerTests.Press("Fire1");
        Host.RunSeconds(0.6f);
        // After the last grenade the manager returns to the weapon held before it and marks the
        // grenade unusable.
        Assert.Same(m.weapons[0], m.currentWeapon);
        Assert.False(grenade.useAble);
        m = Level();
        grenade = Equip(3);
        Equip(3);   // picked again while in hand: the previous weapon is the grenade itself
        grenade.weaponSettings.CurrentBulletsCount = 0;
        PlayerTests.Press("Fire1");
        Host.RunSeconds(0.6f);
        // Because the previous weapon was the grenade itself, the switch lands on the rocket
        // launcher in slot 4.
        Assert.Same(m.weapons[4], m.currentWeapon);
    }

    [Fact]
    public void GrenadeExplodesOnImpactOrSticks()
    {
        foreach (bool sticky in new[] { false, true })
        {
            Level();
            var grenade = (RE2WeaponSystem.RE2WeaponGrenade)Equip(3);
            grenade.isSticky = sticky;
            grenade.explosionOnCollision = !sticky;
            // A thin 6×4 wall 3 m ahead, which the grenade strikes within a second.
            Explosive wall = Target(new Vector3(0, 1, 3), new Vector3(6, 4, 0.2f));
            PlayerTests.Press("Fire1");
            Host.RunSeconds(1);
            RE2WeaponGrenadeFlying flying = Object.FindObjectOfType<RE2WeaponGrenadeFlying>();
            Assert.Equal(sticky, (bool)flying);
            Assert.Equal(sticky, wall.health == 1000);
            // A sticky grenade stays alive, parented to the wall with a kinematic body, and does
            // no damage. A non-sticky one explodes on contact and is gone.
            Assert.True(!sticky || flying.transform.parent == wall.transform && flying.rigidbody.isKinematic);
        }
    }

    [Fact]
    public void RocketLeavesAfterItsDelaySteersToTheAimAndExplodes()
    {
        Level();
        RE2Weapon rpg = Equip(4);
        Explosive ahead = Target(new Vector3(0, 1.6f, 15)), aside = Target(new Vector3(5, 1.6f, 12));
        PlayerTests.Press("Fire1");
        Host.Step(5);
        // Five frames after the shot the rocket has not left yet, and the clip still holds its
        // round.
        Assert.False(Object.FindObjectOfType<RE2WeaponRocketLauncherRocket>());
        Assert.Equal(new[] { 1, 5 }, Ammo(rpg));   // the round is spent as the rocket leaves
        Host.Step(10);
        RE2WeaponRocketLauncherRocket rocket = Object.FindObjectOfType<RE2WeaponRocketLauncherRocket>();
        Assert.True(rocket);
        Assert.Equal(new[] { 0, 5 }, Ammo(rpg));
        // Turning the camera after launch is what sends the rocket to the side target, so the box
        // straight ahead stays untouched.
        Camera.main.transform.LookAt(aside.transform.position);
        Host.RunSeconds(1.5f);
        Assert.False(rocket);
        Assert.Equal(1000f, ahead.health);
        Assert.InRange(aside.health, 900f, 999f);
        Assert.True(Shown("Explosion"));
        Assert.True(Until(() => Ammo(rpg)[0] == 1, 200));   // reloaded from the reserve
        Assert.Equal(4, Ammo(rpg)[1]);
    }

    [Fact]
    public void MeleeWeaponSwingsInsteadOfShooting()
    {
        Level();
        RE2Weapon machete = Equip(1);
        Explosive target = Target(new Vector3(0, 1.6f, 2));
        int sounds = AudioSource.Played.Count;
        PlayerTests.Press("Fire1");
        Assert.Equal(950f, target.health);
        Assert.Equal(1, Ammo(machete)[0]);
        // Only sounds played since the swing are compared, with a trailing 0 or 1 stripped from
        // each clip name.
        Assert.Equal(new[] { "meleeHitOther" }, AudioSource.Played.Skip(sounds).Select(c => c.name.TrimEnd('0', '1')));
    }

    [Fact]
    public void ArenaWeaponBoxRefillsEveryReserveThenRecharges()
    {
        Scenes.Register();
        Host.LoadScene(Scenes.Arena);
        Host.Step(30);
        RE2WeaponManager m = RE2WeaponManager.instance;
        ArenaWeaponBox box = Object.FindObjectOfType<ArenaWeaponBox>();
        Program.Run("axis Mouse X 1");   // turn right, to the box
        Host.Step(30);
        Program.Run("axis Mouse X 0");
        // Three uses in a row: a charged box, the same box 2.5 s later while still recharging, and
        // again after 28 s once recharged.
        foreach (bool charged in new[] { true, false, true })
        {
            m.weapons.ForEach(w => w.weaponSettings.CurrentBulletsCount = 0);
            m.weapons[3].useAble = false;
            Program.Run("use ArenaWeaponBox");
            // A charged use fills every reserve to its maximum and makes the grenade usable again.
            // An uncharged use leaves the reserves at zero.
            Assert.All(m.weapons, w => Assert.Equal(charged ? w.weaponSettings.maxBulletsCount : 0, Ammo(w)[1]));
            Assert.Equal(charged, m.weapons[3].useAble);
            // Each use disables the box's Useable component, whether or not it was charged.
            Assert.False(box.useable.enabled);
            Host.RunSeconds(charged ? 2.5f : 28);
        }
    }
}
