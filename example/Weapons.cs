// The weapon prefabs (assets) of both weapon systems and the shop's weapon dummies.
using System.Collections.Generic;
using RE2WeaponSystem;
using UnityEngine;
using Slot = RE2WeaponSystem.RE2Weapon.RE2WeaponWeaponSettings.RE2WeaponSlot;

public static partial class Scenes
{
    /// RE2Weapon prefabs; the first five are the default loadout (slots 0-1 light, 2-3 common, 4 super).
    public static List<RE2Weapon> Weapons = new List<RE2Weapon>();
    public static List<RE2WeaponDummy> Dummies = new List<RE2WeaponDummy>();
    /// Impact effects of both weapon systems (assets): on enemies, on metal (tag Metal, Car layer), on anything else.
    public static GameObject ImpactZombie, ImpactMetal, ImpactOther;
    /// What both weapon systems can hit: the default layer (barrels, props, ground), enemies and cars.
    public static LayerMask Shootable { get { return (1 << 0) | (1 << EnemyLayer) | (1 << CarLayer); } }

    static void BuildWeapons()
    {
        Weapons.Clear();
        Dummies.Clear();
        ImpactZombie = Effect("ImpactZombie");
        ImpactMetal = Effect("ImpactMetal");
        ImpactOther = Effect("ImpactOther");

        Weapon<RE2Weapon>("browning", Slot.Light, 12, 60, 0.3f, 20, true, 0, 0);
        Weapon<RE2WeaponMelee>("machete", Slot.Light, 1, 0, 0.6f, 50, true, 0, 0);
        RE2WeaponShotgun benelli = Weapon<RE2WeaponShotgun>("benelli", Slot.Common, 6, 30, 0.8f, 40, true, 0, 0);
        benelli.shootGunSettings = new RE2WeaponShotgun.ShootGunSettings {
            oneShotReload = AddClip(benelli.animationSettings.anim, "benelli_reloadOne", 0.4f),
            endReload = AddClip(benelli.animationSettings.anim, "benelli_reloadEnd", 0.3f) };
        var grenade = Weapon<RE2WeaponSystem.RE2WeaponGrenade>("grenade", Slot.Common, 1, 3, 0.5f, 0, false, 0, 0);
        grenade.spawner = Mount("Spawner", grenade.transform, new Vector3(0, 0.1f, 0.6f));
        grenade.throwForce = 8;
        grenade.timer = 3;
        grenade.flyingPrefab = Flying<RE2WeaponGrenadeFlying>("grenadeFlying", 0.1f, true);
        RE2WeaponRocketLauncher rpg = Weapon<RE2WeaponRocketLauncher>("rpg", Slot.Super, 1, 5, 1.2f, 0, false, 0, 0);
        rpg.rocketMount = Mount("RocketMount", rpg.transform, new Vector3(0, 0.1f, 0.8f));
        rpg.controlRocket = true;
        rpg.rocketDelay = 0.2f;
        RE2WeaponRocketLauncherRocket rocket = Flying<RE2WeaponRocketLauncherRocket>("rocket", 0.15f, false);
        rocket.impulse = 20;
        rocket.explosionOnCollision = true;
        rocket.useTimer = true;
        rocket.timer = 6;
        rpg.rocketPrefab = rocket;
        Weapon<RE2Weapon>("ak", Slot.Common, 30, 150, 0.12f, 15, true, 300, 0);
        Weapon<RE2WeaponSuper>("minigun", Slot.Super, 100, 400, 0.05f, 15, false, 1500, 2);
        foreach (RE2Weapon w in Weapons)
            Host.MakeAsset(w.gameObject);
    }

    /// A weapon prefab: its animation (start, idle, shot, melee, reload clips), figures, sounds, muzzle, and its shop dummy.
    static T Weapon<T>(string name, Slot slot, int clip, int reserve, float rate, int damage, bool canMelee, float price, int minLevel) where T : RE2Weapon
    {
        GameObject go = Node(name, null, typeof(Animation), typeof(T));
        T w = go.GetComponent<T>();
        Animation anim = go.GetComponent<Animation>();
        w.animationSettings = new RE2Weapon.RE2WeaponAnimationSettings {
            anim = anim,
            startClip = new List<AnimationClip> { AddClip(anim, name + "_start", 0.4f) },
            idleClip = new List<AnimationClip> { AddClip(anim, name + "_idle", 2f) },
            shootClip = new List<AnimationClip> { AddClip(anim, name + "_shot", 0.3f) },
            meleeClip = new List<AnimationClip> { AddClip(anim, name + "_hit", 0.5f) },
            reloadClip = new List<AnimationClip> { AddClip(anim, name + "_reload", 1f) } };
        w.weaponSettings = new RE2Weapon.RE2WeaponWeaponSettings {
            name = name, icon = Icon(name), maxClipBulletsCount = clip, maxBulletsCount = reserve,
            speedShooting = rate, damage = damage, slot = slot, CanMelee = canMelee };
        w.AudioSettings = new RE2Weapon.RE2WeaponAudioSettings {
            ShootSounds = Sounds(name + "_shot"), ShootEndSounds = new AudioClip[0], ReloadSounds = Sounds(name + "_reload", 1),
            EndReloadSounds = Sounds(name + "_reloadEnd", 1), MeleeHitSound = Sounds("meleeHit"), MeleeHitOtherSound = Sounds("meleeHitOther"),
            StartSounds = Sounds(name + "_start", 1) };
        w.useAble = true;
        w.Id = Weapons.Count;
        if (damage > 0 && typeof(T) != typeof(RE2WeaponMelee))
        {
            GameObject muzzle = Node("Muzzle", go.transform, typeof(RE2WeaponMuzzle));
            muzzle.transform.localPosition = new Vector3(0, 0.05f, 0.5f);
            muzzle.GetComponent<RE2WeaponMuzzle>().Muzzle = Node("Flash", muzzle.transform, typeof(Muzzle), typeof(MeshRenderer));
        }
        Weapons.Add(w);

        RE2WeaponDummy dummy = Node(name + "Dummy", null, typeof(RE2WeaponDummy)).GetComponent<RE2WeaponDummy>();
        dummy.weaponPrefab = w;
        dummy.price = price;
        dummy.minLevel = minLevel;
        dummy.boughtFromStart = price == 0;
        Dummies.Add(Host.MakeAsset(dummy));
        return w;
    }

    /// A thrown grenade or a rocket (asset): a small body that explodes by RE2WeaponGrenadeFlying's rules.
    static T Flying<T>(string name, float radius, bool gravity) where T : RE2WeaponGrenadeFlying
    {
        GameObject go = Node(name, null, typeof(Rigidbody), typeof(SphereCollider), typeof(MeshRenderer), typeof(T));
        go.GetComponent<SphereCollider>().radius = radius;
        go.GetComponent<Rigidbody>().useGravity = gravity;
        go.layer = 2;  // Ignore Raycast: the rocket steers by a ray from the screen centre, which must not hit the rocket
        return Host.MakeAsset(go.GetComponent<T>());
    }

    /// A self-destructing effect (asset).
    static GameObject Effect(string name)
    {
        return Host.MakeAsset(Node(name, null, typeof(ParticleSystem), typeof(WFX_AutoDestructShuriken)));
    }

    static AnimationClip AddClip(Animation anim, string name, float length)
    {
        AnimationClip clip = Clip(name, length);
        anim.AddClip(clip, name);
        return clip;
    }

    static Transform Mount(string name, Transform parent, Vector3 localPosition)
    {
        Transform t = Node(name, parent).transform;
        t.localPosition = localPosition;
        return t;
    }

    /// A legacy weapon (WeaponShoot): under the legacy hands, or a prefab for the Resources' pistol and gun items.
    /// Its Animation holds the clips AmmoChooseLegacy plays: NAME_start, _idle, _shot, _reload, _strike.
    static WeaponShoot LegacyWeapon(string name, Transform parent, int id, int clip, int reserve, float rate, int damage, Animator hands)
    {
        GameObject go = Node(name, parent, typeof(Animation), typeof(Rigidbody), typeof(BoxCollider), typeof(WeaponShoot));
        go.layer = 2;  // Ignore Raycast: the gun in hand never blocks the camera's rays
        go.GetComponent<BoxCollider>().size = new Vector3(0.1f, 0.2f, 0.4f);
        Animation anim = go.GetComponent<Animation>();
        foreach (string c in new[] { "_start", "_idle", "_shot", "_reload", "_strike" })
            AddClip(anim, name + c, c == "_idle" ? 2f : c == "_shot" ? rate : 0.8f);
        WeaponShoot ws = go.GetComponent<WeaponShoot>();
        ws.id = id;
        ws.countBullets = clip;
        ws.allBullets = reserve;
        ws.speedShooting = rate;
        ws.damage = damage;
        ws.layerEnemy = Shootable;
        ws.animHands = hands ? hands : go.AddComponent<Animator>();
        ws.muzzle = Node("Muzzle", go.transform, typeof(Muzzle), typeof(MeshRenderer));
        ws.muzzle.transform.localPosition = new Vector3(0, 0.05f, 0.25f);
        ws.impactZombie = ImpactZombie;
        ws.impactMetal = ImpactMetal;
        ws.impactOther = ImpactOther;
        ws.shootSounds = Sounds(name + "_shot");
        ws.reloadSounds = Sounds(name + "_reload", 1);
        ws.endReloadSounds = Sounds(name + "_reloadEnd", 1);
        ws.sufferZombieSounds = Sounds("zombieSuffer");
        return ws;
    }
}
