// The enemy prefabs (assets) of both enemy systems and their ZombieInfo assets.
// A prefab root carries the brain (collider, body, agent or walker, sounds); the model comes from the info:
// an Animator with the parameters the code sets, a RagDollManager over bone bodies (child 0 is the blood
// shown once the body ragdolls) and a skin renderer.
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityStandardAssets.Characters.ThirdPerson;

public static partial class Scenes
{
    /// <summary>
    /// Filled only by Info, in build order. Each info's ID equals its index here: Zombie 0,
    /// FastZombie 1, ExplosiveZombie 2, BoneMonster 3, LegacyZombie 4, LegacyBoneMonster 5.
    /// EnemyInfo uses First, which throws when no name matches, so BuildEnemies must run before any
    /// caller of EnemyInfo.
    /// </summary>
    public static List<ZombieInfo> EnemyInfos = new List<ZombieInfo>();
    /// <summary>
    /// Null until BuildEnemies assigns them near its end.
    /// </summary>
    public static GameObject EnemyPrefab, BoneMonsterPrefab, LegacyZombiePrefab, LegacyBoneMonsterPrefab;

    /// The info of the given kind: Zombie, FastZombie, ExplosiveZombie, BoneMonster, LegacyZombie, LegacyBoneMonster.
    public static ZombieInfo EnemyInfo(string name) { return EnemyInfos.First(i => i.name == name); }

    /// <summary>
    /// The order matters: the models become assets before the infos point at them, and every Info
    /// call comes before the Enemy and Walker calls, which look their infos up by name.
    /// </summary>
    static void BuildEnemies()
    {
        // Cleared so a rebuild numbers IDs from 0 again, and so First cannot return a stale info
        // of the same name.
        EnemyInfos.Clear();
        // States are "Name:length" pairs split on spaces; "Run:0.8" becomes state Run with 0.8.
        const string walker = "Idle:2 Run:0.8 Attack:1.2";
        // Transitions read "From>To" followed by terms: "@t" sets an exit time, "!P" tests a bool
        // false, "P>v" and "P<v" compare a float, and a bare "P" tests true. "*" as the source
        // stands for any state.
        string[] walk = { "Idle>Run Speed>0.1", "Run>Idle Speed<0.1", "*>Attack Hit", "Attack>Idle @1" };
        GameObject zombie = Model("ZombieModel", walker, walk);
        // RE2EnemyBase shifts this one model (by its name) half a unit back.
        GameObject bone = Model("DDD-16430_bone_monster new", "Rise:1.5 " + walker + " Projectile:0.6",
            "Rise>Idle !Rise", "Idle>Rise Rise", "*>Projectile Projectile", "Projectile>Rise @1",
            "Idle>Run Speed>0.1", "Run>Idle Speed<0.1", "*>Attack Hit", "Attack>Idle @1");
        Launcher(bone, new Vector3(0f, 1.8f, 1.4f));
        string[] legacyWalk = { "Idle>Walk Moving", "Walk>Idle !Moving", "Idle>Attack Hit", "Walk>Attack Hit", "Attack>Idle @1" };
        // The legacy models switch on a Moving bool instead of the Speed float.
        GameObject legacy = Legacy(Model("LegacyZombieModel", "Idle:2 Walk:1 Attack:1", legacyWalk));
        GameObject legacyBone = Legacy(Model("LegacyBoneMonsterModel", "Crawl:1 Rise:1.5 Projectile:0.6",
            "Crawl>Rise Rise", "Rise>Crawl !Rise", "Rise>Projectile Projectile", "Projectile>Rise @1"));
        Launcher(legacyBone, new Vector3(0f, 1.8f, 0.9f));
        foreach (GameObject m in new[] { zombie, bone, legacy, legacyBone })
            Host.MakeAsset(m);

        // The arguments are hp, damage, attackSpeed, attackRange and detection radius. FastZombie
        // and ExplosiveZombie reuse the zombie model with their own figures and flags.
        Info("Zombie", zombie, 100, 10, 1.5f, 1.5f, 15f);
        Info("FastZombie", zombie, 60, 8, 1f, 1.5f, 20f).fast = true;
        ZombieInfo ex = Info("ExplosiveZombie", zombie, 50, 30, 2f, 1.5f, 15f);
        ex.explosive = true;
        ex.eSettings = new ZombieInfo.ExplosiveSettings { health = 10f, explosionForce = 80f, radius = 5f };
        // The bone monster's attackSpeed is both its melee delay (s) and its shots per second.
        Info("BoneMonster", bone, 200, 15, 1f, 2f, 30f);
        // Legacy kinds walk by moveSpeed, not root motion (the placeholder clips carry none).
        Info("LegacyZombie", legacy, 100, 10, 1f, 1.5f, 15f);
        Info("LegacyBoneMonster", legacyBone, 200, 20, 1f, 2f, 20f);

        // A trigger sphere on a kinematic body without gravity, so it reports overlaps and is not
        // moved by physics forces.
        GameObject projectile = Node("BoneProjectile", null, typeof(EffectSettings), typeof(Projectile), typeof(SphereCollider), typeof(Rigidbody));
        projectile.GetComponent<EffectSettings>().MoveSpeed = 8f;
        projectile.GetComponent<SphereCollider>().isTrigger = true;
        projectile.GetComponent<SphereCollider>().radius = 0.25f;
        projectile.GetComponent<Rigidbody>().isKinematic = true;
        projectile.GetComponent<Rigidbody>().useGravity = false;
        projectile.layer = 2;   // Ignore Raycast: the player's shots pass it on their way to the monster
        Host.MakeAsset(projectile);

        // The prefab carries the Zombie info as its own.
        EnemyPrefab = Host.MakeAsset(Enemy("Enemy", typeof(RE2EnemyController), EnemyInfo("Zombie")));
        GameObject bm = Enemy("BoneMonster", typeof(RE2EnemyBoneMonster), EnemyInfo("BoneMonster"));
        RE2EnemyBoneMonster bmc = bm.GetComponent<RE2EnemyBoneMonster>();
        bmc.projectile = projectile;
        bmc.screamClips = Sounds("bone_scream");
        bmc.stepClips = Sounds("bone_step");
        bmc.loop = Sound("bone_loop", 4f);
        BoneMonsterPrefab = Host.MakeAsset(bm);

        // Walker's cast requires a type derived from Zombie; BoneMonster below passes through the
        // same cast.
        GameObject lz = Walker("LegacyZombie", typeof(Zombie), EnemyInfo("LegacyZombie"));
        Moaner moaner = lz.AddComponent<Moaner>();
        moaner.delay = 3f;
        moaner.moans = Sounds("legacy_moan");
        moaner.runMoans = Sounds("legacy_run_moan");
        moaner.playerSpoted = Sounds("legacy_spotted");
        LegacyZombiePrefab = Host.MakeAsset(lz);
        GameObject lb = Walker("LegacyBoneMonster", typeof(BoneMonster), EnemyInfo("LegacyBoneMonster"));
        BoneMonster lbm = lb.GetComponent<BoneMonster>();
        lbm.projectile = projectile;
        lbm.screamClips = Sounds("bone_scream");
        lbm.stepClips = Sounds("bone_step");
        lbm.loop = Sound("bone_loop", 4f);
        LegacyBoneMonsterPrefab = Host.MakeAsset(lb);
    }

    /// <summary>
    /// The ID is read before the Add, which keeps ID equal to list index. hp and maxHP start equal.
    /// Attack sounds are looked up by kind name, for example "Zombie_attack". Callers set
    /// kind-specific fields such as fast or explosive on the returned object.
    /// </summary>
    static ZombieInfo Info(string name, GameObject model, int hp, int damage, float attackSpeed, float attackRange, float detection)
    {
        ZombieInfo info = ScriptableObject.CreateInstance<ZombieInfo>();
        info.name = name;
        info.ID = EnemyInfos.Count;
        info.modelPrefab = model;
        info.maxHP = info.hp = hp;
        info.damage = damage;
        info.attackSpeed = attackSpeed;
        info.attackRange = attackRange;
        info.detectionRadius = detection;
        info.attackClips = Sounds(name + "_attack");
        EnemyInfos.Add(Host.MakeAsset(info));
        return info;
    }

    /// An enemy of the current system: RE2EnemyBase first, as it spawns the model the controller then reads.
    static GameObject Enemy(string name, System.Type controller, ZombieInfo info)
    {
        // The cast below requires controller to be RE2EnemyController or a subclass, such as
        // RE2EnemyBoneMonster.
        GameObject e = Node(name, null, typeof(RE2EnemyBase), controller, typeof(RE2EnemySounds), typeof(NavMeshAgent),
            typeof(AICharacterControl), typeof(ThirdPersonCharacter), typeof(CapsuleCollider), typeof(Rigidbody));
        e.layer = EnemyLayer;
        e.GetComponent<RE2EnemyBase>().Info = info;
        RE2EnemyController c = (RE2EnemyController)e.GetComponent(controller);
        c.attackClips = Sounds("zombie_attack");
        c.hitClips = Sounds("zombie_hit");
        RE2EnemySounds s = e.GetComponent<RE2EnemySounds>();
        s.delay = 3f;
        s.moans = Sounds("zombie_moan");
        s.runMoans = Sounds("zombie_run_moan");
        s.playerSpoted = Sounds("zombie_spotted");
        NavMeshAgent agent = e.GetComponent<NavMeshAgent>();
        agent.angularSpeed = 360f;
        // The agent halts at striking reach: 1.5 for Zombie, 2 for BoneMonster.
        agent.stoppingDistance = info.attackRange;
        Body(e);
        return e;
    }

    /// A legacy enemy: the walker replaces its children with the info's model.
    static GameObject Walker(string name, System.Type type, ZombieInfo info)
    {
        // The root gets a NavMeshObstacle, not an agent.
        GameObject w = Node(name, null, typeof(CapsuleCollider), typeof(Rigidbody), typeof(NavMeshObstacle), type);
        w.layer = EnemyLayer;
        Zombie z = (Zombie)w.GetComponent(type);
        z.zombieInfo = info;
        z.inited = false;
        z.tForm = w.transform;
        // This mask holds only bit 0, the Default layer.
        z.isGroundCheckingMask = 1;
        z.attackClips = Sounds("legacy_attack");
        Body(w);
        return w;
    }

    /// <summary>
    /// Both Enemy and Walker add a CapsuleCollider and a Rigidbody, which this method fetches
    /// without null checks. The kinematic body keeps physics from pushing the root.
    /// </summary>
    static void Body(GameObject root)
    {
        CapsuleCollider col = root.GetComponent<CapsuleCollider>();
        col.center = Vector3.up;
        col.radius = 0.4f;
        root.GetComponent<Rigidbody>().isKinematic = true;
    }

    /// <summary>
    /// As an example, the transition "Idle&gt;Run Speed&gt;0.1" splits into ["Idle&gt;Run",
    /// "Speed&gt;0.1"] and then ft ["Idle", "Run"]. The term contains '&gt;', so it becomes Greater
    /// on Speed with 0.1.
    /// </summary>
    static GameObject Model(string name, string states, params string[] transitions)
    {
        GameObject m = Node(name);
        Animator an = m.AddComponent<Animator>();
        foreach (string s in states.Split(' '))
            an.AddState(s.Split(':')[0], F(s.Split(':')[1]));
        foreach (string t in transitions)
        {
            string[] w = t.Split(' '), ft = w[0].Split('>');
            float exit = -1f;
            List<AnimatorCondition> conds = new List<AnimatorCondition>();
            foreach (string c in w.Skip(1))
                if (c[0] == '@') exit = F(c.Substring(1));
                else if (c[0] == '!') conds.Add(new AnimatorCondition(c.Substring(1), AnimatorConditionMode.IfNot));
                else if (c.Contains('>')) conds.Add(new AnimatorCondition(c.Split('>')[0], AnimatorConditionMode.Greater, F(c.Split('>')[1])));
                else if (c.Contains('<')) conds.Add(new AnimatorCondition(c.Split('<')[0], AnimatorConditionMode.Less, F(c.Split('<')[1])));
                else conds.Add(new AnimatorCondition(c, AnimatorConditionMode.If));
            // Layer 0. The exit time stays -1 when no "@" term is given.
            an.runtimeAnimatorController.AddTransition(0, ft[0] == "*" ? null : ft[0], ft[1], exit, conds.ToArray());
        }
        // RE2EnemyController gives every model a RootMotionHandler, which wants root motion on.
        an.applyRootMotion = true;
        m.AddComponent<RagDollManager>().bones = new List<RagDollManager.Bone>();
        // Blood must stay the first child created, since it is child 0.
        Node("Blood", m.transform, typeof(ParticleSystem));
        // Legacy finds "Body" and "Chest" by name. A renamed node makes Find return null and
        // Legacy fail.
        Node("Body", m.transform, typeof(SkinnedMeshRenderer)).transform.localPosition = Vector3.up;
        // Each tuple is a name, a height and a collider radius: hips at 1, chest at 1.4, head at
        // 1.75.
        foreach (var b in new[] { ("Hips", 1f, 0.25f), ("Chest", 1.4f, 0.25f), ("Head", 1.75f, 0.15f) })
        {
            GameObject bone = Node(b.Item1, m.transform, typeof(Rigidbody), typeof(SphereCollider), typeof(CharacterJoint));
            bone.transform.localPosition = new Vector3(0f, b.Item2, 0f);
            bone.GetComponent<SphereCollider>().radius = b.Item3;
            bone.GetComponent<Rigidbody>().mass = 10f;
        }
        return m;
    }

    /// A legacy model also shows on the auto-aim list through its skin.
    static GameObject Legacy(GameObject model)
    {
        // This expects a model built by Model, since it needs the "Body" and "Chest" children.
        model.AddComponent<ZombieRagdoll>();
        VisibleZombie v = model.transform.Find("Body").gameObject.AddComponent<VisibleZombie>();
        v.centre = model.transform.Find("Chest");
        return model;
    }

    static void Launcher(GameObject model, Vector3 at)
    {
        // The mouth is its own shoot point. It sits at z 1.4 on the bone monster and z 0.9 on the
        // legacy one.
        GameObject mouth = Node("Mouth", model.transform, typeof(ProjectileLauncher));
        mouth.transform.localPosition = at;
        mouth.GetComponent<ProjectileLauncher>().shootPoint = mouth.transform;
    }

    /// <summary>
    /// Invariant culture makes "0.8" parse as 0.8 even on locales that use a comma as the decimal
    /// separator.
    /// </summary>
    static float F(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }
}
