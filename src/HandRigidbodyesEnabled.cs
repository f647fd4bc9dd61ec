/*
 * Once the player is no longer alive, makes every child Rigidbody non-kinematic a single time.
 */
using UnityEngine;

public class HandRigidbodyesEnabled : MonoBehaviour {

	bool death;
	
	void Update () 
	{
		if (!PlayerHealth.Instance.Alive && !death)
		{
			Rigidbody[] bodyes = GetComponentsInChildren<Rigidbody>();
			foreach(var body in bodyes)
			{
				body.isKinematic = false;
			}
			death = true;
		}
	}
}
