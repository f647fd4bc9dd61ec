/*
 * Base AI for enemies. A NavMeshAgent follows a private target object, and each frame Update
 * compares the remaining path to AttackDistance to switch between idle and running, trying a melee
 * hit when idle near the player. The target starts as a free object created in Start;
 * OnTargetSpoted parents it to the player so the agent chases them. Every idle/run transition and
 * every hit calls OnChangeState, which rerolls speed and the animator's RandomValue. Die removes
 * the target, the movement and animation components, and finally this script.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;
using UnityStandardAssets.Characters.ThirdPerson;
using RE2Utility;


public class RE2EnemyController : MonoBehaviour
{
    float lastAttackTime;
    bool moving;
    float currentSpeed;
    public bool IsTargetPlayer { get; set; }
    public float AttackDelay { get; set; }
    public float AttackDistance { get; set; }
    public float CurrentRandomValue { get; set; }
    public bool Fast { get; set; }

    public event Action OnHit = delegate { };
    protected NavMeshAgent agent;
    protected Animator animator;
    AICharacterControl controller;
    public AICharacterControl Controller
    {
        get
        {
            if (!controller)
            {
                controller = GetComponent<AICharacterControl>();
            }
            return controller;
        }
    }

    public AudioClip[] attackClips;
    public AudioClip[] hitClips;


    RootMotionHandler rootMotion;
    ThirdPersonCharacter character;



    protected virtual void Start()
    {
        agent = GetComponent<NavMeshAgent>();
        animator = GetComponentInChildren<Animator>();
        rootMotion = animator.gameObject.AddComponent<RootMotionHandler>();
        character = GetComponent<ThirdPersonCharacter>();
        // The target is a fresh empty object and stays unparented until OnTargetSpoted.
        Controller.SetTarget(new GameObject("target").transform);
        OnChangeState();
    }

    protected virtual void Update()
    {
        agent.stoppingDistance = AttackDistance;
            // Melee is attempted only after the target was moved onto the player; otherwise
            // reaching the target just idles.
            if (agent.remainingDistance < agent.stoppingDistance)
            {
                Idle();
            if (IsTargetPlayer)
            {
                OnReachTarget();
            }
            }
            else
            {
                Run();
            }

    }

    public void Die()
    {
        if (controller.target)
        {
            Destroy(Controller.target.gameObject);
        }
        Destroy(controller);
        Destroy(GetComponent<ThirdPersonCharacter>());
        Destroy(animator);
        Destroy(agent);
        Destroy(this);
    }

    void OnChangeState()
    {
        // Fast forces RandomValue 1 and speed 3.5; otherwise speed is uniform between 0.5 and 3.5.
        // RE2EnemySounds reads CurrentRandomValue and plays run moans when it is above 0.75.
        CurrentRandomValue = Random.value;
        if (Fast)
            CurrentRandomValue = 1;
        currentSpeed = Random.Range(0.5f, 3.5f);
        if (Fast)
            currentSpeed = 3.5f;
        agent.speed = currentSpeed;
        animator.SetFloat("RandomValue", CurrentRandomValue);
    }

    bool CheckForHit()
    {
        if (GetComponent<RE2EnemyBase>().muted)
            return false;
        // Example: a last hit at 10 s with AttackDelay 2 allows the next hit only after 12 s, and
        // only within 3 units of the player; muted enemies never hit.
        if (Time.timeSinceLevelLoad > lastAttackTime + AttackDelay && CheckDistance())
        {
            lastAttackTime = Time.timeSinceLevelLoad;
            return true;
        }
        return false;
    }

    protected bool CheckDistance()
    {
        if (Vector3.Distance(transform.position, PlayerHealth.Instance.transform.position) < 3f)
            return true;
        return false;
    }

    protected bool OnReachTarget()
    {
        if (CheckForHit())
        {
            MeleeHit();
            return true;
        }
        return false;
    }

    public void OnTargetSpoted()
    {
        if (Controller.target)
        {
			IsTargetPlayer = true;
            Controller.target.parent = PlayerHealth.Instance.transform;
            // Zero local position puts the target on the player, so it moves with them.
            Controller.target.localPosition = Vector3.zero;
        }
    }

    protected void Idle()
    {
        // The moving flag makes OnChangeState run once per transition rather than every frame.
        if (moving)
        {
            moving = false;
            OnChangeState();
        }
        animator.SetFloat("Speed", float.Epsilon);
    }

    protected void Run()
    {
        if (!moving)
        {
            moving = true;
            OnChangeState();
        }
        animator.SetFloat("Speed", currentSpeed);
    }

    void MeleeHit()
    {
        animator.SetTrigger("Hit");
        OnChangeState();
        OnHit();
        PlayRandomClip(attackClips);
    }

    public void PlayRandomClip(AudioClip[] clips, float spatial = 1)
    {
        if (clips.Length > 0)
        {
            AudioSource source;
            SoundManager.PlayRandomClip(clips, transform.position, out source, spatial);
            // Registering the source lets RE2EnemySounds destroy it once the enemy dies or is
            // muted, so an RE2EnemySounds component is needed on the same object.
            GetComponent<RE2EnemySounds>().currentSources.Add(source);
        }
    }

}
