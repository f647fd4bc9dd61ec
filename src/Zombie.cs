/*
 * Drives one zombie on top of NavMeshWalker: it builds its model and stats from a ZombieInfo,
 * wanders, chases and attacks the player, and dies into a ragdoll. Update keeps calling Initialze
 * until it succeeds, then each frame applies movement (root motion or a forward push) and calls
 * FindTarget, which either wanders via Idle or hands off to DoShit. DoShit and the Hit coroutine
 * call each other, and DoShit passes itself to GoToTarget as the callback, forming the
 * chase-attack loop. The static zombies list, filled in OnEnable and emptied in OnDisable, is read
 * by AttrackZombies, ClearZombies and ZombiesSpawn.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class Zombie : NavMeshWalker {


	/// <summary>
	/// Registry of every enabled zombie; its Count is what ZombiesSpawn compares with 50.
	/// </summary>
	public static List<Zombie> zombies = new List<Zombie>();
	const float shotRadius = 100;

	public AudioClip[] attackClips;


	public float currentRandomValue;
	private float radius;
	private float hitDelay = 1.5f;
	private float hitTime;
	public bool playerSpoted;
	public bool canHear;
	public ZombieInfo zombieInfo;
	
	public Transform target;
	private Transform tmpTarget;
	private float idleDelay = 5f;
	/// <summary>
	/// Starts far in the past so the first Idle call picks a new wander point at once.
	/// </summary>
	private float idleTimer = -100f;
	
	public enum ZombieState 
	{
		Idle,
		Moving,
		Attacking
	}

	public Vector3 aimPoint;

	public Animator anmtr;
	protected RootMotionHandler rmHndlr;
	protected bool rma; //check for root movie animations on zombie model

	public ZombieState state;

	protected int hitID;
	protected int moveID;
	protected int randomValueID;
	protected int switchRunAnmID;

	private Explosive ex;

	/// <summary>
	/// Proceeds only if the base pass left inited set and a ZombieInfo is assigned; without one it
	/// clears inited, so Update retries every frame.
	/// </summary>
	protected override void Initialze ()
	{
		base.Initialze();

		if (!inited)
			return;

		Ray ray = new Ray(transform.position, Vector3.down);
		RaycastHit hit;
		// Snaps the zombie onto ground found within 2 units straight below.
		if (Physics.Raycast (ray, out hit, 2f)) {
			transform.position = hit.point;
		}
		
		if(zombieInfo)
		{
			for (int i = tForm.childCount; i > 0; --i) //clear all childs in zombie prefab
			{
				Destroy(tForm.GetChild(i - 1).gameObject);
			}
			
			GameObject gtmp = Instantiate(zombieInfo.modelPrefab); //adding zombie model to zombie prefab
			gtmp.transform.parent = tForm;
			gtmp.transform.localPosition = Vector3.zero;
			gtmp.transform.localRotation = Quaternion.identity;
			
			anmtr = GetComponentInChildren<Animator>();
			rma = zombieInfo.rootMotion;
			anmtr.applyRootMotion = rma;

			if(rma)
			{
				rmHndlr = gtmp.AddComponent<RootMotionHandler>();
				rmHndlr.anm = anmtr;
			}

			hitID = Animator.StringToHash("Hit");
			moveID = Animator.StringToHash("Moving");
			randomValueID = Animator.StringToHash("RandomValue");
			switchRunAnmID = Animator.StringToHash("SwitchRunAnimation");
			
			name = zombieInfo.name;
			gameObject.name = zombieInfo.name;
			maxHP = zombieInfo.maxHP;
			hp = zombieInfo.hp;
			canHear = zombieInfo.canHear;
			moveSpeed = zombieInfo.moveSpeed;
			angularSpeed = zombieInfo.angularSpeed;
			attackSpeed = zombieInfo.attackSpeed;
			attackRange = zombieInfo.attackRange;

			// The ZombieInfo clips win only when there are more of them, e.g. three against the
			// inspector's two.
			if(zombieInfo.attackClips != null && zombieInfo.attackClips.Length > attackClips.Length)
			{
				attackClips = zombieInfo.attackClips;
			}
			
			damage = zombieInfo.damage;
			radius = zombieInfo.detectionRadius;

			if(zombieInfo.explosive)
			{
				ex = gameObject.AddComponent<Explosive>();
				ex.health = zombieInfo.eSettings.health;
				ex.blood = zombieInfo.eSettings.blood;
				ex.explosionForce = zombieInfo.eSettings.explosionForce;
				ex.radius = zombieInfo.eSettings.radius;
			}
			
			StartCoroutine(RandomAnimation());
			tmpTarget = new GameObject(name + "_target").transform;
			// Random.Range with integer bounds yields -5 to 4, so the wander point sits up to 5
			// units off on each axis.
			tmpTarget.position = this.transform.position + new Vector3(UnityEngine.Random.Range(-5,5),0,UnityEngine.Random.Range(-5,5));
			SubscribeEvents();
			
			inited = true;
		}
		else 
		{
			inited = false;
		}
	}
	
	void OnEnable() {
		if(zombies == null)
			zombies = new List<Zombie>();
		zombies.Add(this);
	}
	
	void OnDisable() {
		zombies.Remove(this);
	}
	
	protected override void Awake()
	{
		base.Awake();
	}
	
	protected override void Start()
	{
		base.Start();
		DoShit();
	}
	
	
	protected override void Update()
	{
		base.Update();
		
		if(!inited && zombieInfo)
		{
			Initialze();
		}
		else if(alive)
		{		
			aimPoint = tForm.position;

			// With root motion the animation sets the horizontal velocity; otherwise the body is
			// pushed forward at moveSpeed each frame it is moving.
			if(rma)
			{
				tmpVelocity.x = rmHndlr.deltaPosition.x;
				tmpVelocity.z = rmHndlr.deltaPosition.z;
			}
			else if(Moving)
			{
				rb.MovePosition(this.transform.position + transform.forward * moveSpeed * Time.deltaTime);
			}
		
			anmtr.SetBool(moveID, Moving);		
			
			// The nmo component is switched on only while attacking and off in every other state.
			if(state == ZombieState.Attacking)
			{
				if(!nmo.enabled)
				{
					nmo.enabled = true;
				}
			}		
			else
			{
				if(nmo.enabled)
				{
					nmo.enabled = false;
				}			
			}
			
			
			FindTarget();
		}
	}

	protected override void FixedUpdate()
	{
		base.FixedUpdate();
	}

	protected override void OnAnimatorMove()
	{
		base.OnAnimatorMove();

		if(rma)
		{
			tmpVelocity.x = rmHndlr.deltaPosition.x;
			tmpVelocity.z = rmHndlr.deltaPosition.z;
		}
	}

	private float rotationVelocity;

	protected override bool Turn (float aimRotation)	
	{
		// With root motion the animation's own yaw delta is subtracted before smoothing toward
		// aimRotation over roughly 0.3 seconds.
		if(rma) eulerRotation.y -= rmHndlr.deltaRotation.eulerAngles.y;
		
		eulerRotation.y = Mathf.SmoothDampAngle(eulerRotation.y, aimRotation, ref rotationVelocity, 0.3F); //some rotation changes

		tForm.rotation = Quaternion.Euler(eulerRotation);

		return tForm.rotation.eulerAngles.y - aimRotation < 0.1f;
	}
	
	public override void Die()
	{
		base.Die();

		EventsAggregator.RiseZombieDeath();

		// Unsubscribing here stops a later KillAllZombies event from calling Die again on this
		// zombie.
		UnsubscribeEvents();
		
		anmtr.StopPlayback();
		anmtr.enabled = false;

		if(this.gameObject.GetComponentInChildren<RagDollManager>() != null)
		{
			this.gameObject.GetComponentInChildren<RagDollManager>().EnableRagdoll();            // Activate the Ragdoller component!
		}

		if(tmpTarget)
		{
			Destroy(tmpTarget.gameObject);
		}

		Destroy(this.gameObject,10f); //some crazy thing to watching ragdoll
	}
	
	protected override void SubscribeEvents()
	{
		base.SubscribeEvents();
		
		EventsAggregator.KillAllZombies += Die;
	}
	
	protected override void UnsubscribeEvents()
	{
		base.UnsubscribeEvents();
		
		EventsAggregator.KillAllZombies -= Die;
	}
	
	public static void ClearZombies()
	{
		//For end level logic
		if(zombies.Count > 0)
		{
			// Null entries are removed first so the loop below only touches live zombies.
			while(zombies.Contains(null))
			{
				zombies.Remove(null);
			}
			foreach (Zombie z in zombies) {
				GameObject g = z.gameObject;
				z.UnsubscribeEvents();
				UnityEngine.Object.Destroy(z);
				UnityEngine.Object.Destroy(g);
			}
		}
		// Clearing at the end empties the registry even when the count was zero.
		zombies.Clear();
	}
	
	/// <summary>
	/// Decides the chase or attack step: with the player as target and within attackRange it turns,
	/// and once 1.5 seconds have passed since the last hit it starts Hit; while still turning it
	/// reschedules itself for the next frame; out of range it moves toward the player with itself
	/// as the callback; otherwise the state is Idle.
	/// </summary>
	void DoShit()
	{
		if(alive)
		{
			if(playerSpoted && target == PlayerHealth.Instance.transform) //Check - target is player
			{
				if((target.position - tForm.position).magnitude < attackRange) //if we are in attack range
				{
					state = ZombieState.Attacking;
					if(base.Turn(Quaternion.LookRotation(target.position - tForm.position,Vector3.up).eulerAngles.y)) //if we facing our target
					{
						if(Time.timeSinceLevelLoad > hitTime + hitDelay)
						{
							hitTime = Time.timeSinceLevelLoad;
							StartCoroutine(Hit());
						}
					}
					else
					{
						Invoke("DoShit",Time.deltaTime);
					}
				}
				else
				{
					state = ZombieState.Moving;
					GoToTarget(DoShit,target,attackRange);
				}
			}
			else
			{
				state = ZombieState.Idle;
			}
		}
		
	}
	
	void Idle()
	{
		if(!inited)
			return;
		
		if(!target) target = tmpTarget;
		
		// Every 5 seconds the wander point is moved; on other calls the zombie walks to it with no
		// stopping distance.
		if(Time.timeSinceLevelLoad > idleTimer + idleDelay)
		{
			idleTimer = Time.timeSinceLevelLoad;
			tmpTarget.position = this.transform.position + new Vector3(UnityEngine.Random.Range(-5,5),0,UnityEngine.Random.Range(-5,5));
		}
		else
		{
			GoToTarget(DoShit,target,0);
		}

	}
	
	void FindTarget()
	{
		if(!playerSpoted)
		{
			// Spotting is one-way: playerSpoted is never cleared in this class, so after this
			// FindTarget always goes to DoShit.
			if(Vector3.Distance(PlayerHealth.Instance.transform.position, tForm.position) < radius)
			{
				target = PlayerHealth.Instance.transform;
				
				// Rolls a new animation value now that the target is the player, which takes it
				// out of the wander bands.
				StartCoroutine(RandomAnimation());
				
				playerSpoted = true;
			}
			else 
			{
				Idle();
			}
		}
		else
		{
			DoShit();
		}
	}
	
	/// <summary>
	/// Splits one attack into two waits of 0.5/attackSpeed; with attackSpeed 2 the hit lands after
	/// 0.25 s and DoShit resumes after 0.5 s.
	/// </summary>
	IEnumerator Hit()
	{
		anmtr.SetBool(hitID,true);
		
		if(attackClips.Length > 0)
		{
			SoundManager.PlayClip(attackClips[UnityEngine.Random.Range(0,attackClips.Length)], transform.position, 1f,1f,1f,500f);
		}

		yield return new WaitForSeconds(0.5f/attackSpeed);
		// The hit lands only if the zombie still lives and the player is still in range.
		if(alive && (target.position - tForm.position).magnitude < attackRange)
		{
			Debugger.Inst.Log(String.Format("{0} take {1} damage from {2}",target.gameObject.name,damage,name));
			// An explosive zombie detonates on its landing hit and still deals its damage.
			if(ex)
			{
				ex.Explode();
			}
			PlayerHealth.Instance.currentHealth -= damage;
		}
		yield return new WaitForSeconds(0.5f/attackSpeed);
		DoShit();
		yield return null;
	}
	
	IEnumerator RandomAnimation()
	{
		currentRandomValue = GetRandomValueForAnimation();
		anmtr.SetFloat(randomValueID, currentRandomValue);
		anmtr.SetBool(switchRunAnmID, true);
		yield return null;
	}
	
	/// <summary>
	/// Fast zombies always get 0.495; wandering ones draw from the two outer bands; a zombie
	/// chasing the player draws uniformly.
	/// </summary>
	float GetRandomValueForAnimation()
	{
		if(zombieInfo.fast)
		{
			return 0.495f;
		}
		
		if(target == tmpTarget)
		{
			return GetRandomInTwoRanges(0,0.25f,0.75f,1);
		}
		
		return UnityEngine.Random.value;
	}
	
	/// <summary>
	/// Redraws until the value lands strictly inside one of the two open ranges; for (0,0.25) and
	/// (0.75,1), 0.5 is rejected and 0.8 accepted.
	/// </summary>
	float GetRandomInTwoRanges(float min1, float max1, float min2, float max2) 
	{
        float random = UnityEngine.Random.value; //for example between between 0 and 1
        if(random > min1 && random < max1 || random > min2 && random < max2)
        {
            return random;
        }
        return GetRandomInTwoRanges(min1, max1, min2, max2);
    }

	/// <summary>
	/// Alerts every hearing zombie within rad (default 100) of pos that has not yet spotted the
	/// player, and gives it the player as target.
	/// </summary>
	public static void AttrackZombies(Vector3 pos, float rad = shotRadius)
	{
		if(zombies != null)
		{
			for (int i = 0; i < zombies.Count; i++) {
				if(zombies[i].canHear && Vector3.Distance(zombies[i].transform.position,pos) < rad && !zombies[i].playerSpoted)
				{
					zombies[i].target = PlayerHealth.Instance.transform;
					zombies[i].playerSpoted = true;
				}
			}
		}
	}
	
}
