/*
 * Holds a singleton list of animated weapons and plays the selected weapon's shoot clip while
 * shooting is on. At Start each AnimatedWeapon gathers the clips of its Animation. It picks its
 * idle, shoot, reload, start and strike clips by matching substrings of the clip names, and builds
 * a list of labels. Shoot(true) starts a coroutine that queues the shot clip and starts itself
 * again once the clip passes 90 percent.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class WeaponAnimationController : MonoBehaviour
{
	public static WeaponAnimationController Instance;
	
	public int id;
	public AnimatedWeapon[] weapons;


	[System.Serializable]
	public class AnimatedWeapon
	{
		public GameObject obj;
		public Animation anim;
		public WeaponShoot ws;

		public AnimationClip idle;
		public AnimationClip shoot;
		public AnimationClip reload;
		public AnimationClip strike;
		public AnimationClip start;
		public string[] strings;

		public void Init()
		{
			anim = obj.GetComponent<Animation>();
			ws = obj.GetComponentInChildren <WeaponShoot>();
			
			List<AnimationClip> names = new List <AnimationClip>();
			foreach(AnimationState state in anim)
			{
				names.Add(state.clip);
			}

			LoadClips(names.ToArray());

			// strings holds each clip name followed by five role labels; with 3 clips it has 8
			// entries, indices 3 to 7 holding the labels.
			strings = new string[names.Count + 5];
			for(int i = 0; i < names.Count; i++)
			{
				strings[i] = names[i].name;
			}
			strings[strings.Length - 5] = "idle: " + idle.name;
			strings[strings.Length - 4] = "shoot: " + shoot.name;
			strings[strings.Length - 3] = "reload: " + reload.name;
			strings[strings.Length - 2] = "strike: " + strike.name;
			strings[strings.Length - 1] = "start: " + start.name;
		}

		void LoadClips(AnimationClip[] clips)
		{
			for (int i = 0; i < clips.Length; i ++)
			{
				// Only clips whose name contains the object's name count. A name can fill several
				// roles, and later clips overwrite earlier matches.
				if (clips[i].name.Contains(obj.name))
				{
					if (clips[i].name.Contains("idle"))
					{
						idle = clips[i];
					}

					if (clips[i].name.Contains("shot"))
					{
						shoot = clips[i];
					}

					if (clips[i].name.Contains("reload"))
					{
						reload = clips[i];
					}

					if (clips[i].name.Contains("start"))
					{
						start = clips[i];
					}

					if (clips[i].name.Contains("strike"))
					{
						strike = clips[i];
					}
				}
			}
		}
	}


	bool isShooting;

	void Awake()
	{
		if (Instance) 
		{
			Destroy(gameObject);
		} 
		else
		{
			Instance = this;
		}
	}

	void Start () 
	{

		for (int i = 0; i < weapons.Length; i ++)
		{
			weapons[i].Init ();
		}
	}

	void SwtichToWeapon(int i)
	{
		id = i;
	}
	
	void Update () 
	{
	}

	public void Shoot(bool state)
	{
		isShooting = state;

		if (state)
		{
			StartCoroutine (Shoot ());
		}
	}

	IEnumerator Shoot()
	{
		// The shot repeats until Shoot(false) clears isShooting.
		AnimationState s = weapons [id].anim.PlayQueued(weapons [id].shoot.name);
		while(s.normalizedTime < 0.9f)
		{
			yield return null;
		}


		// Only while isShooting is still set, the next shot is queued behind the current one.
		if (s.normalizedTime > 0.9f && isShooting)
		{
			StartCoroutine (Shoot());
		}
	}
}
