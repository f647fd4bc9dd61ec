/*
 * Drives a boss-like enemy on top of RE2EnemyController. While its health is above half it stays
 * in a ranged mode that fires projectiles at a set interval and melee-hits when close. Below half
 * it falls back to the base chase-and-melee loop at fixed top speed. Each frame Update picks the
 * mode, mirrors it into the animator's Rise flag, and plays footstep clips from the navigation
 * agent's velocity. A shot takes two steps: HitRanged fires the animation trigger and schedules
 * ShootShit, which spawns the projectile, aims it and hands it a reference to this enemy.
 */
using UnityEngine;
using RE2Utility;
using UnityStandardAssets.Characters.ThirdPerson;
public class RE2EnemyBoneMonster : RE2EnemyController
{
    public GameObject projectile;
    public AudioClip[] screamClips;
    public AudioClip[] stepClips;
    public AudioClip loop;

    RE2EnemyBase enemyBase;
    RE2Timer rangeAttackTimer;
    RE2Timer meleeAttackTimer;
    ProjectileLauncher launcher;

    AudioSource loopSource;

    public bool rise
    {
        get
        {
            // Example: with maxHP 100 this is true only while health is above 50.
            return enemyBase.health > enemyBase.Info.maxHP / 2;
        }
    }

    protected override void Start()
    {
        base.Start();
        rangeAttackTimer = new RE2Timer();
        enemyBase = GetComponent<RE2EnemyBase>();
        launcher = GetComponentInChildren<ProjectileLauncher>();

        loopSource = SoundManager.MakeAudioSource(loop, transform.position, 1f, 1f, 1f, 500);
        loopSource.loop = true;
        // Parenting keeps the looping source moving with the enemy.
        loopSource.transform.parent = transform;
    }

    float stepLastTime = -1;
    float stepDelay = 0.1f;

    void UpdateSteps(Vector3 dir)
    {
        // The timestamp advances every 0.1 s even while standing still, so at most one step clip
        // plays per 0.1 s, and only when horizontal velocity is nonzero.
        if (Time.timeSinceLevelLoad > stepLastTime + stepDelay)
        {
            stepLastTime = Time.timeSinceLevelLoad;
            if (new Vector3(dir.x, 0, dir.z).sqrMagnitude > 0)
            {
                if (stepClips.Length > 0)
                    SoundManager.PlayClip(stepClips[Random.Range(0, stepClips.Length)], transform.position, 1f, 1f, 1f, 500);
            }
        }
    }

    protected override void Update()
    {
        animator.SetBool("Rise", rise);
        if (rise)
            RangeAttack();
        else
        {
            // Once set, Fast stays true, so every later OnChangeState forces speed 3.5 and
            // RandomValue 1.
            Fast = true;
            AttackDistance = enemyBase.Info.attackRange;
            base.Update();
        }

        UpdateSteps(agent.velocity);
    }

    void RangeAttack()
    {
        AttackDistance = enemyBase.Info.attackRange * 5;
        // CheckDistance uses its own fixed 3-unit radius, so within 3 units of the player the
        // enemy stops and tries a melee hit instead of shooting.
        if (CheckDistance())
        {
            Idle();
            OnReachTarget();
        }
        else
        {
            // The interval is 1 / attackSpeed seconds, e.g. attackSpeed 0.5 gives 2 s; between
            // shots the enemy keeps running.
            if (rangeAttackTimer.Repeatable(1f / enemyBase.Info.attackSpeed))
            {
                HitRanged();
            }
            else
            {
                Run();
            }
        }
    }

    public void HitRanged()
    {
        animator.SetTrigger("Projectile");
        // The projectile is spawned 0.1 s after the trigger, by calling ShootShit through its
        // name.
        Invoke("ShootShit", 0.1f);
    }

    void ShootShit()
    {

        PlayRandomClip(screamClips, 0.95f);

        GameObject obj = launcher.Shoot(projectile);
        EffectSettings settings = obj.GetComponent<EffectSettings>();
        // The effect is aimed at the player's grab mount, and the spawned projectile keeps a
        // reference to this enemy.
        settings.Target = GrabController.Instance.grabableMount.gameObject;
        Projectile p = obj.GetComponentInChildren<Projectile>();
        p.enemy = this;
    }

    public void HandleCollisionEnter(object sender, Collider col)
    {
        if (col.transform != null)
        {
            Debug.Log("Particle collision: " + col.transform.name);
        }
        // The player loses the full Info.damage, while a car found in the collider's parents takes
        // a tenth of it, e.g. damage 30 gives 3.
        if (col.transform == PlayerHealth.Instance.transform)
        {
            PlayerHealth.Instance.currentHealth -= enemyBase.Info.damage;
        }
        RE2Car car = col.GetComponentInParent<RE2Car>();
        if (car)
        {
            car.TakeDamage(enemyBase.Info.damage * 0.1f);
        }
    }
}
