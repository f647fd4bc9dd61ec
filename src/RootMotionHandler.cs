/*
 * Caches the Animator's root motion each animation step as a per-second velocity and a raw
 * rotation delta for other scripts; 0.05 units over 0.02 s gives 2.5.
 */
using UnityEngine;

public class RootMotionHandler : MonoBehaviour
{
	public Vector3 deltaPosition;
	public Quaternion deltaRotation;
	public Animator anm;

	void Awake()
	{
		if(!anm)
		{
			anm = gameObject.GetComponent<Animator>();
		}
	}
	
	void OnAnimatorMove()
	{
		if(anm)
		{
			if(anm.applyRootMotion)
			{
				deltaPosition = anm.deltaPosition / Time.deltaTime;
				deltaRotation = anm.deltaRotation;
			}
			else
			{
				Debug.LogError("anm does not apply root motion o_0");
			}
		}
	}
}
