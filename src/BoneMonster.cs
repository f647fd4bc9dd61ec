/*
 * Drives a Zombie subclass that, on each physics step while alive, measures its distance to the
 * player, regenerates hp and pushes its animator parameters. When the player stays between the
 * melee radius (3) and the long radius (15) for more than highDelay seconds, it rises, stops
 * moving briefly and fires a projectile at most once every 3 seconds. Each shot is scheduled with
 * Invoke: ShootShit runs after 0.5 s and ContinueMoving after 1.5 s. ShootShit spawns the
 * projectile through the child ProjectileLauncher, which Initialze looks up from Awake. It aims
 * the projectile at the grab mount and subscribes HandleCollisionEnter, which takes
 * rangeAttackDamage from the player's health.
 */
using UnityEngine;

public class BoneMonster : Zombie
{
    public GameObject projectile;

    public AudioClip[] screamClips;
    public AudioClip[] stepClips;

    public AudioClip loop;
    AudioSource loopSource;

    /// <summary>
    /// Set by UpdateStanding once the player has stayed in the ranged band long enough; it gates
    /// UpdateShooter and drives the Rise animator bool.
    /// </summary>
    bool rise = false;
    float rangeAttackLastTime;
    float rangeAttackDelay = 3f;

    float meleeRadius = 3f;
    float longRadius = 15f;
    /// <summary>
    /// Time the player was last outside the ranged band; rise becomes true highDelay seconds after
    /// this.
    /// </summary>
    float highTime;
    float highDelay = 3;

    float meleeAttackDamageLow = 20f;
    float meleeAttackDamageHigh = 30f;

    float rangeAttackDamage = 40f;

    float lowSpeed = 2.5f;
    float highSpeed = 1f;

    float stepLastTime = -1;
    float stepDelay = 0.2f;

    /// <summary>
    /// Hashed once here so the per-step animator calls do not hash the strings again.
    /// </summary>
    int lowSpeedHash = Animator.StringToHash("LowSpeed");
    int highSpeedHash = Animator.StringToHash("HighSpeed");
    int projectileHash = Animator.StringToHash("Projectile");
    int riseHash = Animator.StringToHash("Rise");

    private ProjectileLauncher launcher;
    protected override void Initialze()
    {
        base.Initialze();
        // Returns early when base initialization left inited false, and then the launcher is not
        // looked up.
        if (!inited)
        {
            return;
        }

        inited = false;

        inited = true;
        launcher = GetComponentInChildren<ProjectileLauncher>();
    }

    protected override void Awake()
    {
        base.Awake();
        Initialze();
    }

    // Use this for initialization
    protected override void Start()
    {
        base.Start();
        loopSource = SoundManager.MakeAudioSource(loop, transform.position, 1, 1, 1, 500);
        loopSource.loop = true;
        // Parented so the looping sound follows the monster.
        loopSource.transform.parent = transform;
    }

    // Update is called once per frame
    protected override void Update()
    {
        base.Update();
    }

    protected override void FixedUpdate()
    {
        base.FixedUpdate();
        if (alive)
        {
            UpdateStanding();
            UpdateAutoRegeneration();
            UpdateAnimator();
        }
    }

    void UpdateAutoRegeneration()
    {
        // One hp is regenerated on the physics step in which the time passes a multiple of 2.
        if (hp < maxHP && Time.timeSinceLevelLoad % 2 < Time.deltaTime)
        {
            // The hp < maxHP check means hp reaches maxHP but never goes past it.
            ++hp;
        }
    }
    void UpdateAnimator()
    {
        // lowSpeed and highSpeed never change in this class, but they are resent on every step.
        anmtr.SetFloat(lowSpeedHash, lowSpeed);
        anmtr.SetFloat(highSpeedHash, highSpeed);
        anmtr.SetBool(riseHash, rise);
    }

    void UpdateSteps(Vector3 dir)
    {
        if (Time.timeSinceLevelLoad > stepLastTime + stepDelay)
        {
            stepLastTime = Time.timeSinceLevelLoad;

            if ((new Vector3(dir.x, 0, dir.z).sqrMagnitude > 0) && stepClips.Length > 0)
            {
                SoundManager.PlayClip(stepClips[UnityEngine.Random.Range(0, stepClips.Length)], transform.position, 1, 1, 1, 500);
            }
        }
    }

    void UpdateShooter(float distance)
    {
        // The band is exclusive at both ends. For example, at distance 10 with the last shot 4 s
        // ago a shot fires, while at distance 3 or 20 none does.
        if (distance > meleeRadius && distance < longRadius && Time.timeSinceLevelLoad > rangeAttackLastTime +rangeAttackDelay)
        {
            rangeAttackLastTime = Time.timeSinceLevelLoad;
            Moving = false;
            // Invoke looks methods up by name, so renaming ShootShit or ContinueMoving silently
            // breaks the shot and the resume.
            Invoke("ShootShit", 0.5f);
            Invoke("ContinueMoving", 1.5f);
        }
    }

    void ShootShit()
    {
        anmtr.SetTrigger(projectileHash);

        if (screamClips.Length > 0)
        {
            SoundManager.PlayClip(screamClips[UnityEngine.Random.Range(0, screamClips.Length)], transform.position, 0.8f, 1, 1, 500);
        }

        var proj = launcher.Shoot(projectile);

        EffectSettings targeting = proj.GetComponent<EffectSettings>();
        // The projectile homes on the grab controller's mount object.
        targeting.Target = GrabController.Instance.grabableMount.gameObject;
        targeting.CollisionEnter += new System.EventHandler<CollisionInfo>(HandleCollisionEnter);
        Projectile projData = proj.GetComponentInChildren<Projectile>();
        // Gives the projectile a back-reference to the monster that fired it.
        projData.boss = this;
    }

    public void HandleCollisionEnter(object sender, CollisionInfo e)
    {
        if (e.Hit.transform != null)
            Debug.Log("Particle collision: " + e.Hit.transform.name);

        // Damage applies only when the hit transform is exactly the player's transform, not one of
        // its children.
        if (e.Hit.transform == PlayerHealth.Instance.transform)
        {
            PlayerHealth.Instance.currentHealth -= rangeAttackDamage;
        }
    }

    /// <summary>
    /// Same damage rule, for callers that pass a Collider instead of a CollisionInfo.
    /// </summary>
    public void HandleCollisionEnter(object sender, Collider col)
    {
        if (col.transform != null)
            Debug.Log("Particle collision: " + col.transform.name);

        if (col.transform == PlayerHealth.Instance.transform)
        {
            PlayerHealth.Instance.currentHealth -= rangeAttackDamage;
        }
    }

    void ContinueMoving()
    {
        Moving = true;
    }

    void UpdateStanding()
    {
        var dist = Vector3.Distance(transform.position, PlayerHealth.Instance.transform.position);
        // Leaving the band resets the timer, so the 3 s wait restarts. A player entering at t=10
        // triggers rise only after t=13.
        if (dist > longRadius || dist < meleeRadius)
        {
            rise = false;
            highTime = Time.timeSinceLevelLoad;
        }

        // Once the delay has passed, this branch runs on every physics step, and each run
        // schedules another ContinueMoving 1 s later.
        if (dist < longRadius && dist > meleeRadius && Time.timeSinceLevelLoad > highTime + highDelay)
        {
            rise = true;
            Moving = false;
            Invoke("ContinueMoving", 1f);
        }

        // rise stays true until the player leaves the band, so shots repeat every
        // rangeAttackDelay.
        if (rise)
        {
           UpdateShooter(dist);
        }
    }

    protected override void OnAnimatorMove()
    {
        base.OnAnimatorMove();
    }

    public override void Die()
    {
        base.Die();
    }

    protected override void SubscribeEvents()
    {
        base.SubscribeEvents();
    }

    protected override void UnsubscribeEvents()
    {
        base.UnsubscribeEvents();
    }
}
