/*
 * Switches a character's child rigidbodies between a kinematic, trigger-only pose and a
 * physics-driven ragdoll, then strips the physics once it settles. Awake runs Initialize, which
 * wraps every child Rigidbody in a Bone and starts disabled. EnableRagdoll turns the bones into
 * live physics and sets ragDollOn, after which FixedUpdate waits for all bones to sleep and calls
 * DeleteRagdoll once. SpawnFlames adds a looping fire sound and flames to the bones.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class RagDollManager : MonoBehaviour
{
	
	[Serializable]
	public class Bone
	{
		public GameObject gameObject;
		public Rigidbody rigidbody;
		public Collider collider;
		public CharacterJoint characterjoint;
		
		public Bone(Rigidbody rb)
		{
			if(rb)
			{
				rigidbody = rb;
				gameObject = rigidbody.gameObject;
				collider = gameObject.GetComponent<Collider>();
				characterjoint = gameObject.GetComponent<CharacterJoint>(); //<< Extra for removing after disabling ragdoll
			}
		}
	}

	Rigidbody[] rbs;
	Collider[] cols;
	CharacterJoint[] joints;

	public bool flameAble;
	bool onFire;

	public List<Bone> bones;

	/// <summary>
	/// Each call appends one Bone per child Rigidbody to the existing list.
	/// </summary>
	public void Initialize()
	{
		rbs = gameObject.GetComponentsInChildren<Rigidbody>();
		cols = gameObject.GetComponentsInChildren<Collider>();
		joints = gameObject.GetComponentsInChildren<CharacterJoint>();
		
		if(rbs != null && rbs.Length > 0)
		{			
			foreach(Rigidbody rb in rbs)
			{
				bones.Add(new Bone(rb));
			}
		}
		
		DisableRagdoll();
	}

	void Awake()
	{
		Initialize();
	}
	
	bool sleep;
	bool ragDollDestroyed;

	void FixedUpdate() {
		if (ragDollOn && !ragDollDestroyed) {
			// Starts true and drops to false at the first awake bone, so cleanup runs only when
			// every bone is asleep.
			sleep = true;

			foreach (var item in bones) {
				if (item.rigidbody.IsSleeping() == false) {
					sleep = false;
					break;
				}
			}

			if (sleep) {
				DeleteRagdoll();
				ragDollDestroyed = true;
			}
		}
	}

	public void SpawnFlames()
	{
		if(!onFire)
		{
			onFire = true;

			AudioSource a = SoundManager.MakeAudioSource(SoundManager.Instance.flame, transform.position, 1f, 1f, 1f, 500f);
			a.loop = true;
			a.transform.parent = transform;

			for (int i = 0; i < bones.Count; i++)
			{
				// Flames go on even-indexed bones only, so five bones get flames on 0, 2 and 4.
				if(i%2 == 0)
				{
					ExplosionManager.Instance.MakeFlame(bones[i].gameObject.transform);
				}
			}
		}
	}
	
	public bool ragDollOn;

	public void EnableRagdoll()
	{
		transform.GetChild(0).gameObject.SetActive(true);

		foreach(Bone b in bones)
		{
			b.gameObject.layer = 9;
			b.rigidbody.useGravity = true;
			b.rigidbody.isKinematic = false;
			b.collider.isTrigger = false;
		}
		ragDollOn = true;
	}
	
	public void DisableRagdoll()
	{
		transform.GetChild(0).gameObject.SetActive(false);

		foreach(Bone b in bones)
		{
			b.gameObject.layer = 15;
			b.rigidbody.useGravity = false;
			b.rigidbody.isKinematic = true;
			b.collider.isTrigger = true;
		}
		ragDollOn = false;
	}
	
	public void DeleteRagdoll()
	{
		//Cleaning up Ragdoll
		foreach(Bone b in bones)
		{
			b.rigidbody.isKinematic = true;
			Destroy(b.collider);
			Destroy(b.characterjoint);
			Destroy(b.rigidbody);
		}
	}


}
