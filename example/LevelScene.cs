// The cutscene scene and the first campaign level: the player, a car, useable and grabable objects, spawners.
using System;
using System.Collections.Generic;
using System.Linq;
using RE2WeaponSystem;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.Vehicles.Car;

public static partial class Scenes
{
    /// Builds the campaign level's player with the legacy weapon system only (no RE2WeaponManager), as older levels had it.
    public static bool LegacyLevel;

    /// Builds the player as an inactive root: Player (tag Player: CharacterController, disabled CapsuleCollider,
    /// CharacterControl, PlayerHealth) > Head (walk/death Animation, WalkAnimationCharacter) > LegacyHands (AmmoChooseLegacy,
    /// WeaponCotroller, HandRigidbodyesEnabled: five WeaponShoot guns, off while an RE2WeaponManager exists) and
    /// Main Camera (CameraRotate, GrabController, RimController) > Hands (RE2WeaponManager unless legacy), GrabMount; HeartBeat.
    public static GameObject Player(Vector3 position, bool legacy = false)
    {
        GameObject player = Node("Player", null, typeof(CharacterController), typeof(CapsuleCollider), typeof(CharacterControl), typeof(PlayerHealth));
        player.tag = "Player";
        player.transform.position = position;
        CharacterController cc = player.GetComponent<CharacterController>();
        cc.center = new Vector3(0, 1, 0);
        cc.radius = 0.4f;
        CapsuleCollider capsule = player.GetComponent<CapsuleCollider>();
        capsule.center = cc.center;
        capsule.radius = cc.radius;
        CharacterControl control = player.GetComponent<CharacterControl>();
        control.speed = 5;
        control.rotationRateMouse = 3;
        control.jumpHeight = 10;
        PlayerHealth health = player.GetComponent<PlayerHealth>();
        health.deathScreams = Sounds("deathScream");
        health.fallScreams = Sounds("fallScream");

        GameObject head = Node("Head", player.transform, typeof(Animation), typeof(WalkAnimationCharacter));
        head.transform.localPosition = new Vector3(0, 1.6f, 0);
        foreach (string c in new[] { "WalkLeft", "WalkRight", "WalkLeftStref", "WalkRightStref", "DeathPlayer" })
            AddClip(head.GetComponent<Animation>(), c, c == "DeathPlayer" ? 1.5f : 0.5f);

        // Before the camera, so that the weapon manager, waking later, finds the legacy hands and switches them off.
        LegacyHands(head.transform);

        GameObject cam = Node("Main Camera", head.transform, typeof(Camera), typeof(CameraRotate), typeof(GrabController), typeof(RimController));
        cam.tag = "MainCamera";
        GameObject hands = Node("Hands", cam.transform);
        hands.transform.localPosition = new Vector3(0, -0.2f, 0.3f);
        health.Hands = hands;
        CameraRotate rotate = cam.GetComponent<CameraRotate>();
        rotate.min = -60;
        rotate.max = 60;
        rotate.rotationRateMouse = 100;
        rotate.hands = hands.transform;
        cam.GetComponent<GrabController>().grabableMount = Mount("GrabMount", cam.transform, new Vector3(0.2f, -0.3f, 1f));
        if (!legacy)
        {
            RE2WeaponManager manager = hands.AddComponent<RE2WeaponManager>();
            manager.path = "";
            manager.layerEnemy = Shootable;
            manager.impactZombie = ImpactZombie;
            manager.impactMetal = ImpactMetal;
            manager.impactOther = ImpactOther;
            manager.prefabs = Weapons.GetRange(0, 5);
        }

        GameObject heart = Node("HeartBeat", player.transform, typeof(AudioSource), typeof(AudioSource), typeof(AudioSource), typeof(HeartBeat));
        AudioSource[] beats = heart.GetComponent<HeartBeat>().beats = heart.GetComponents<AudioSource>();
        for (int i = 0; i < beats.Length; i++)   // fast, faster, fastest: health under 3/4, 1/2, 1/4
        {
            beats[i].clip = Sound("heartBeat" + i, 1f - 0.25f * i);
            beats[i].loop = true;
            beats[i].playOnAwake = false;
        }
        return player;
    }

    /// The legacy weapon holder: pistol, mp5, shotgun (shell by shell), rifle, crowbar (melee only, two swings).
    static void LegacyHands(Transform head)
    {
        GameObject go = Node("LegacyHands", head, typeof(Animator), typeof(AmmoChooseLegacy), typeof(WeaponCotroller), typeof(HandRigidbodyesEnabled));
        go.transform.localPosition = new Vector3(0.15f, -0.25f, 0.35f);
        AmmoChooseLegacy c = go.GetComponent<AmmoChooseLegacy>();
        string[] names = c.NameWeapon = new[] { "pistol", "mp5", "shotgun", "rifle", "crowbar" };
        int[,] figures = { { 12, 48, 25 }, { 30, 120, 15 }, { 6, 24, 60 }, { 20, 80, 35 }, { 1, 0, 100 } };
        float[] rates = { 0.3f, 0.1f, 0.8f, 0.2f, 0.7f };
        c.ws = names.Select((n, i) => LegacyWeapon(n, go.transform, i, figures[i, 0], figures[i, 1], rates[i], figures[i, 2], go.GetComponent<Animator>())).ToArray();
        c.Anims = c.ws.Select(ws => ws.GetComponent<Animation>()).ToArray();
        c.AmmunitionSkin = c.ws.Select(ws => ws.gameObject).ToArray();
        c.AmmunitionBone = c.ws.Select(ws => ws.gameObject).ToArray();
        Func<string, AnimationClip[]> clips = suffix => c.Anims.Select((a, i) => a.GetClip(names[i] + suffix)).ToArray();
        c.StartClips = clips("_start");
        c.IdleClips = clips("_idle");
        c.ShootClips = clips("_shot");
        c.ReloadClips = clips("_reload");
        c.MeleeClips = clips("_strike");
        c.ws[2].oneBulletReloading = true;
        c.ShotGunStartReload = AddClip(c.Anims[2], "shotgun_startReload", 0.4f);
        c.ShotGunEndReload = AddClip(c.Anims[2], "shotgun_endReload", 0.4f);
        c.ws[4].isMeleeWeaponOnly = true;
        c.crowBarSecondClip = AddClip(c.Anims[4], "crowbar_strike2", 0.9f);
    }

    static void BuildCutscene()
    {
        Managers();
        GameObject gui = Gui();
        GameObject cam = Node("Cutscene Camera", null, typeof(Camera));
        cam.tag = "MainCamera";
        Wake(gui, cam);
    }

    /// The bridge: ground from z -20 to 60 (off its edges the player falls to death), the player at the origin facing +z,
    /// Crate, Brick (grabable), AmmoBox (legacy level only), Barrel (explosive), CarKeys (element 1), DeathTrigger, Car with FuelCan
    /// beside it, Spawner at z 45 (survival: won when all its enemies are gone). Episode_2_Forest is built the same.
    static void BuildLevel()
    {
        Managers();
        GameObject gui = Gui();
        GameObject player = Player(Vector3.zero, LegacyLevel);
        GameObject level = Node("Level");
        Transform w = level.transform;
        Solid("Bridge", w, new Vector3(0, -0.5f, 20), new Vector3(20, 1, 80));

        GameObject crate = Solid("Crate", w, new Vector3(3, 0.5f, 5), Vector3.one, typeof(Animation), typeof(Crate), typeof(Useable), typeof(RimAble));
        Crate c = crate.GetComponent<Crate>();
        c.anim = crate.GetComponent<Animation>();
        c.clip = AddClip(c.anim, "CrateOpen", 1f);
        crate.GetComponent<Useable>().onUse.AddPersistentListener(c.OnUse);
        Rimmed(crate);

        GameObject brick = Solid("Brick", w, new Vector3(-1, 0.15f, 2), Vector3.one * 0.3f, typeof(Rigidbody), typeof(Grabable));
        GameObject fuel = Solid("FuelCan", w, new Vector3(4.5f, 0.25f, 12), new Vector3(0.3f, 0.5f, 0.2f), typeof(Rigidbody), typeof(RE2Fuel), typeof(Grabable));
        GameObject death = Solid("DeathTrigger", w, new Vector3(0, 0.5f, -12), new Vector3(6, 1, 4), typeof(DeathTrigger));
        death.GetComponent<BoxCollider>().isTrigger = true;
        if (LegacyLevel)
        {
            // The ammo pickup fills the legacy gun in hand; the current weapons have none.
            GameObject ammo = Solid("AmmoBox", w, new Vector3(-3, 0.25f, 6), Vector3.one * 0.5f, typeof(Ammo));
            ammo.GetComponent<Ammo>().ammoCount = 30;
            ammo.GetComponent<BoxCollider>().isTrigger = true;
        }
        Solid("Barrel", w, new Vector3(8, 0.6f, 22), new Vector3(0.8f, 1.2f, 0.8f), typeof(Explosive)).tag = "Metal";
        // A collectable element (1, the car keys), wired the way the crate is.
        GameObject keys = Solid("CarKeys", w, new Vector3(-4, 0.1f, 8), new Vector3(0.2f, 0.1f, 0.2f), typeof(Useable));
        keys.GetComponent<Useable>().onUse.AddPersistentListener(() => RE2GameManager.Instance.HandleElement(1));
        foreach (GameObject go in new[] { crate, brick, fuel, keys })
            go.GetComponent<Useable>().iconStandalone = go.GetComponent<Useable>().iconMobile = new Texture2D(64, 64) { name = "UseIcon" };

        Spawn spawn = Node("Spawner", w, typeof(Spawn)).GetComponent<Spawn>();
        spawn.transform.position = new Vector3(0, 0, 45);
        Spawn.survival = true;   // a campaign level is won by outliving its spawner; the arena switches it off
        spawn.rootObj = EnemyPrefab;
        spawn.infoList = new List<ZombieInfo> { EnemyInfo("Zombie"), EnemyInfo("FastZombie"), EnemyInfo("ExplosiveZombie") };
        spawn.zombieLeft = 6;
        spawn.spawnDensity = 0.5f;
        spawn.randomRange = 1;
        foreach (Vector3 p in new[] { new Vector3(-5, 0, 0), new Vector3(5, 0, 0), new Vector3(0, 0, 5) })
            Mount("SpawnPoint", spawn.transform, p);

        GameObject car = Car(new Vector3(8, 0, 10));
        JoinHud(gui, player);
        gui.GetComponentInChildren<GUIGame>(true).legacyWeaponUI = LegacyLevel;
        Wake(gui, player, level, car);
    }

    /// The car (layer Car): body on four wheels, driven by CarController through RE2Car; use to enter, grab to leave.
    /// Children: Body, Wheel x4, MountIn, MountOutLeft/Right, FlameMount, SteeringWheel, Lights, CamMount, CarCamera
    /// (shown only inside). Its interface (fuel and health bars) is the canvas's (Gui).
    static GameObject Car(Vector3 position)
    {
        GameObject car = Node("Car", null, typeof(Rigidbody), typeof(CarController), typeof(CarAudio), typeof(Useable), typeof(RE2Car), typeof(RE2CarAudio));
        car.transform.position = position;
        car.layer = CarLayer;
        car.GetComponent<Rigidbody>().mass = 1000;
        CarController controller = car.GetComponent<CarController>();
        RE2Car re2 = car.GetComponent<RE2Car>();
        re2.car = controller;
        re2.fuel = 0.5f;
        re2.health = 300;
        re2.useable = car.GetComponent<Useable>();
        re2.useable.iconStandalone = re2.useable.iconMobile = new Texture2D(64, 64) { name = "CarIcon" };
        re2.useable.onUse.AddPersistentListener(() => re2.EnterCar());
        // Up to 2.3 m: it holds the driver's grab mount (about 2.1 m), where the bone monster's projectiles home.
        GameObject body = Solid("Body", car.transform, new Vector3(0, 1.4f, 0), new Vector3(2, 1.8f, 4), typeof(MeshRenderer));
        body.layer = CarLayer;
        body.GetComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Standard")) { name = "CarPaint" };
        foreach (Vector3 p in new[] { new Vector3(-0.9f, 0.4f, 1.4f), new Vector3(0.9f, 0.4f, 1.4f), new Vector3(-0.9f, 0.4f, -1.4f), new Vector3(0.9f, 0.4f, -1.4f) })
        {
            GameObject wheel = Node("Wheel", car.transform, typeof(WheelCollider));
            wheel.transform.localPosition = p;
            wheel.GetComponent<WheelCollider>().radius = 0.4f;
            wheel.layer = CarLayer;
        }
        re2.mountIn = Mount("MountIn", car.transform, new Vector3(-0.5f, 0.8f, 0.2f)).gameObject;
        // Two metres clear of everything, the ground included, or RE2Car finds no way out.
        re2.mountOuts = new[] { Mount("MountOutLeft", car.transform, new Vector3(-3.2f, 2.2f, 0)).gameObject,
            Mount("MountOutRight", car.transform, new Vector3(3.2f, 2.2f, 0)).gameObject };
        re2.flameMount = Mount("FlameMount", car.transform, new Vector3(0, 1, 1.8f));
        Node("SteeringWheel", car.transform, typeof(RE2SteeringWheel)).GetComponent<RE2SteeringWheel>().car = controller;
        Node("Lights", car.transform, typeof(Light), typeof(RE2CarLights));
        GameObject carCam = Node("CarCamera", car.transform, typeof(Camera), typeof(RE2CarCamera));
        carCam.tag = "MainCamera";
        carCam.SetActive(false);
        RE2CarCamera carCamera = carCam.GetComponent<RE2CarCamera>();
        carCamera.cam = carCam.GetComponent<Camera>();
        carCamera.car = controller;
        carCamera.mount = Mount("CamMount", car.transform, new Vector3(0, 2.5f, -6));
        re2.carCamera = carCamera;
        re2.carAssets = new[] { carCam };
        re2.outCarAssets = new GameObject[0];
        RE2CarAudio audio = car.GetComponent<RE2CarAudio>();
        audio.motorLoop = Sound("motorLoop", 2f);
        audio.doorClosed = Sound("doorClosed");
        audio.crashes = Sounds("crash");

        return car;
    }

    /// The HUD's magazine and reserve texts (BulletsCount, BulletsAll) shown by the player's WeaponCotroller.
    static void JoinHud(GameObject gui, GameObject player)
    {
        WeaponCotroller counter = player.GetComponentInChildren<WeaponCotroller>(true);
        foreach (Text t in gui.GetComponentsInChildren<Text>(true))
        {
            if (t.name == "BulletsCount") counter.countBulletsText = t;
            if (t.name == "BulletsAll") counter.allBulletsText = t;
        }
    }

    /// A box collider at a local position, with components.
    static GameObject Solid(string name, Transform parent, Vector3 position, Vector3 size, params Type[] components)
    {
        GameObject go = Node(name, parent, components);
        go.AddComponent<BoxCollider>().size = size;
        go.transform.localPosition = position;
        return go;
    }

    /// The glow of an aimed object: RimAble swaps its plain and rimmed looks; the rimmed one pulses.
    static void Rimmed(GameObject go)
    {
        RimAble rim = go.GetComponent<RimAble>();
        rim.common = Node("Common", go.transform, typeof(MeshRenderer));
        rim.rimmed = Node("Rimmed", go.transform, typeof(MeshRenderer), typeof(RimPingPong));
        rim.rimmed.GetComponent<RimPingPong>().rend = rim.rimmed.GetComponent<MeshRenderer>();
        rim.rimmed.GetComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Rim")) { name = "Rim" };
    }

    static void RegisterResources()
    {
        foreach (ZombieInfo info in EnemyInfos)
            Host.RegisterResource("RuinsEscape2/Zombies", info);
        // By id (GlobalSettings.weaponsId[1] and [2]): a copy of the item, whose prefab is a legacy weapon.
        string[] pistols = { "Glock", "Beretta" }, guns = { "MP5", "AK74" };
        for (int i = 0; i < 2; i++)
        {
            PistolItem pistol = ScriptableObject.CreateInstance<PistolItem>();
            pistol.name = pistol.ItemName = pistols[i];
            pistol.itemID = i;
            pistol.ItemDesc = "Pistol";
            pistol.prefab = Host.MakeAsset(LegacyWeapon(pistols[i], null, 1, 12, 48, 0.3f, 25, null).gameObject);
            pistol.implact = ImpactOther;
            Host.RegisterResource("RuinsEscape2/PistolItems", pistol);
            GunItem gun = ScriptableObject.CreateInstance<GunItem>();
            gun.name = gun.ItemName = guns[i];
            gun.itemID = i;
            gun.ItemDesc = "Gun";
            gun.prefab = Host.MakeAsset(LegacyWeapon(guns[i], null, 2, 30, 120, 0.1f, 15, null).gameObject);
            Host.RegisterResource("RuinsEscape2/GunItems", gun);
        }
    }
}
