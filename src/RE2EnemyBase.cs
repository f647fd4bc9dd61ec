/*
 * Enemy that registers itself in a static Zombies list while enabled and builds its model and
 * optional Explosive from its ZombieInfo. Movement and attacks are handed to an
 * RE2EnemyController. It starts chasing when the player comes within detectionRadius, when
 * autoTargetPlayer is set, or when AttrackZombies reaches it. The controller's OnHit routes damage
 * to the occupied car or to the player. TakeDamage drives Die, which grants rewards once and hands
 * the body to a ragdoll.
 */
using UnityEngine;
using System.Collections.Generic;
public class RE2EnemyBase : MonoBehaviour {
	public bool muted;
	public ZombieInfo Info;
	public bool autoTargetPlayer;
   

    private static Transform _eRoot;
    /// <summary>
    /// Lazily creates one shared root object for all enemies, and makes a new one if the old one
    /// has been destroyed.
    /// </summary>
    public static Transform eRoot
    {
        get
        {
            if (!_eRoot)
            {
                _eRoot = new GameObject("ZombiesRoot").transform;
            }
            return _eRoot; 
        }
    }


    /// <summary>
    /// Filled by OnEnable and emptied by OnDisable, so it holds only enabled enemies; other scripts
    /// iterate it or sort copies of it.
    /// </summary>
    public static List<RE2EnemyBase> Zombies = new List<RE2EnemyBase>();

    public bool Alive { get; set; }

    public RE2EnemyController Controller { get; set; }
	
	public int  health { get;  set; }


    RagDollManager ragdoll;
    Explosive ex;

    void OnEnable(){
        CDebug.Log("zombie enabled",null);
        Zombies.Add(this);
    }
    void OnDisable(){
        CDebug.Log("zombie disabled", null);
        Zombies.Remove(this);
    }

    

    // Use this for initialization
    void Start () {
        transform.parent = RE2EnemyBase.eRoot;

        // Init builds the model and Explosive before the controller is configured from Info;
        // health starts at Info.maxHP.
        Init();
		Controller = GetComponent<RE2EnemyController>();
        ragdoll = GetComponent<RagDollManager>();

        Controller.AttackDistance = Info.attackRange;
        Controller.AttackDelay = Info.attackSpeed;

        // Subscribed once in Start, so HitHandler runs each time the controller reports a hit.
        Controller.OnHit += HitHandler;

        health = Info.maxHP;

        if (autoTargetPlayer)
            Controller.OnTargetSpoted();

        if (Info.fast)
            Controller.Fast = Info.fast;
	}

    void Init()
    {
        GameObject m = Instantiate(Info.modelPrefab, transform.position, transform.rotation);
       m.transform.parent = transform;
        m.transform.localPosition = Vector3.zero;
        // One model prefab, recognised by its clone name, is pushed 0.5 units back along local z.
        if(m.name == "DDD-16430_bone_monster new(Clone)")
        {
            m.transform.localPosition = new Vector3(0f,0f,-0.5f);
        }

        if (Info.explosive)
        {
            // Explosive settings are copied from Info.eSettings, so tuning lives in the ZombieInfo
            // data.
            ex = gameObject.AddComponent<Explosive>();
            ex.health = Info.eSettings.health;
            ex.blood = Info.eSettings.blood;
            ex.explosionForce = Info.eSettings.explosionForce;
            ex.radius = Info.eSettings.radius;
        }

        Alive = true;
    }
	
	// Update is called once per frame
	void Update () {

        // Targeting
        if (Alive && !Controller.IsTargetPlayer) {
            // Hear
            if (Vector3.Distance(transform.position, PlayerHealth.Instance.transform.position) < Info.detectionRadius) { 
                Controller.OnTargetSpoted();
            }

			if (autoTargetPlayer)
				TargetPlayer();
        }
    }

    public void Die() {
        // The Alive check makes rewards, stats and destruction happen once even if damage keeps
        // arriving.
        if (Alive) {
            Alive = false;
            // Rewards require the manager singleton: each kill adds 10 EXP, 10 money and one to
            // the total. killsThisRound counts regardless.
            if (RE2Utility.Singleton<RE2GameManager>.Instance) {
                RE2GameManager.KillsTotal++;
                RE2Utility.Singleton<RE2GameManager>.Instance.EXP += 10f;
                RE2GameManager.Money += 10f;
            }

            Stats.killsThisRound++;

            // Prepare for dying
            GetComponent<Collider>().enabled = false;
            // The collider is disabled and the body frozen before Controller.Die and the ragdoll
            // take over. Both are then destroyed, and the object itself goes after 10 s unless
            // dontDestroyBody is set.
            Rigidbody r = GetComponent<Rigidbody>();
            r.isKinematic = true;
            r.constraints = RigidbodyConstraints.FreezeAll;

            // Die
            Controller.Die();

            // Ragdoll
			if (gameObject.GetComponentInChildren<RagDollManager>() != null)
				gameObject.GetComponentInChildren<RagDollManager>().EnableRagdoll();
		
            // Destroying
            if (!Info.dontDestroyBody)
                Destroy(gameObject, 10f);

			Destroy(GetComponent<Collider>());
			Destroy(r);
        }
    }

    /// <summary>
    /// Wakes every hearing enemy within rad of pos (50 by default); a zombie 40 units away reacts,
    /// one at 60 does not.
    /// </summary>
    public static void AttrackZombies(Vector3 pos, float rad = 50) {
		if (Zombies != null) {
			for (int i = 0; i < Zombies.Count; i++) {
				if (Zombies [i].Info.canHear && Vector3.Distance (Zombies [i].transform.position, pos) < rad) {
					Zombies [i].TargetPlayer ();
				}
			}
		}
    }

    public void TargetPlayer() {
        if (Alive)
            Controller.OnTargetSpoted();
    }

    public void HitHandler() {
        // An explosive enemy detonates when it lands its own hit.
        if (ex)
            ex.Explode();
        // Inside a car the player takes a tenth: 30 damage costs the car 3 health, while on foot
        // all 30 comes off currentHealth.
        if (RE2Car.currentCar)
            RE2Car.currentCar.TakeDamage(Info.damage * 0.1f);
        else
            PlayerHealth.Instance.currentHealth -= Info.damage;
    }

    /// <summary>
    /// For example, 25 health taking 40 clamps to 0 and calls Die; the hit clip plays on every
    /// call, even after death.
    /// </summary>
    public void TakeDamage(int damage) {
        health -= damage;

        if (health <= 0)
        {
            health = 0;
            Die();
        }

        Controller.PlayRandomClip(Controller.hitClips, 1.0f);
    }
}
