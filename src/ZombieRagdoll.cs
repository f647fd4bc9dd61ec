/*
 * Toggles all child rigidbodies between physics and kinematic, disabling the parent Animator while
 * physics runs; Start must run first to collect them.
 */
using UnityEngine;

public class ZombieRagdoll : MonoBehaviour {
	public Animator anim;
	public Rigidbody[] allRig;
	
    void Start()
    {
		anim = GetComponentInParent<Animator>();
		allRig = GetComponentsInChildren<Rigidbody>();
    }


	public void EnabledRigidbodys()
	{
		foreach(Rigidbody r in allRig)
		{
			r.isKinematic = false;
			anim.enabled = false;
		}
	}
	
	public void DisabledRigidbodys()
	{
		foreach(Rigidbody r in allRig)
		{
			r.isKinematic = true;
			anim.enabled = true;
		}
	}
	

}
