/*
 * Thrown projectile that adds an Explosive on Start. It explodes when its timer runs out, or on
 * collision when it is not sticky; sticky ones attach to whatever they hit and stop simulating.
 */
using UnityEngine;
using RE2WeaponSystem;

public class RE2WeaponGrenadeFlying : MonoBehaviour {

	public bool isSticky;
	public bool explosionOnCollision;
	public bool useTimer = false;
	public float timer = 0f;
	float startTime;
	Explosive ex;
	
	Rigidbody _rigidbody;

    /// <summary>
    /// Fetches and caches the Rigidbody on first use, so it works before Start runs.
    /// </summary>
    public Rigidbody rigidbody
    {
        get
        {
            if(!_rigidbody)
            {
                _rigidbody = GetComponent<Rigidbody>();
            }
            return _rigidbody;
        }
        set
        {
            _rigidbody = value;
        }
    }

	void Start()
	{
		ex = gameObject.AddComponent<Explosive>();
		startTime = Time.timeSinceLevelLoad; 
	}
	
	protected virtual void Update()
	{
		if (useTimer)
		{
			if (Time.timeSinceLevelLoad > startTime + timer)
			{
				Explode();
			}
		}
	}
	

	
	void Explode ()
	{ 
		ex.Explode();
	}
	
	void OnCollisionEnter (Collision col)
	{
		if (isSticky)
		{
			// Parenting it and making it kinematic keeps the grenade stuck to a moving target.
			transform.parent = col.transform;
			rigidbody.isKinematic = true;
		}
		else if (explosionOnCollision)
		{
			Explode();
		}
	}
}
