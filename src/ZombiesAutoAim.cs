/*
 * Auto-aims the player at the nearest visible zombie. Each frame it sorts the VisibleZombie list
 * by distance and locks onto the first one inside the angle and distance limits. On Q it starts
 * Targeting, which turns the player toward that zombie until within 1 degree. Aim input of at
 * least 0.1 on either axis cancels the turn and releases the lock.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ZombiesAutoAim : MonoBehaviour {
	
	public static ZombiesAutoAim Instanse;

	public List<VisibleZombie> Zombies;
	public Transform player;
	public float angle;
	public float dist;
	private Vector3 position;

	private Quaternion eulerRotation;
	private bool targeted = false;
	private bool coroutinaStarted = false;
	private Coroutine targetingRoutine;

	private VisibleZombie targetedZombie;

	void Awake()
	{
		Instanse = this;
		Zombies = new List<VisibleZombie>();
		player = GameObject.FindWithTag("Player").GetComponent<Transform>();
	}

	void Update()
	{
		if(Zombies.Count>0)
		{
			// An exchange sort run every frame leaves the closest zombie at index 0.
			for (int i=0; i<Zombies.Count-1; i++)
			{
				for (int j=i+1; j<Zombies.Count; j++)
				{
					if(Zombies[i].distanse>Zombies[j].distanse)
					{
						VisibleZombie temp = Zombies[i];
						Zombies[i] = Zombies[j];
						Zombies[j] = temp;
					}
				}
			}
		}

		if(targeted==false && Zombies.Count>0)
		if(Zombies[0].isVisible==true && Zombies[0].Angle<angle && Zombies[0].distanse<dist)
		{
			targeted = true;
			targetedZombie = Zombies[0];
			Debug.Log(targetedZombie.transform.parent);
		}


		if(Input.GetKeyDown(KeyCode.Q) && Zombies.Count > 0 && targeted)
		{
			coroutinaStarted = true;
			if(targetingRoutine != null)
				StopCoroutine(targetingRoutine);
			targetingRoutine = StartCoroutine(Targeting(targetedZombie));
		}
		else
			if((Mathf.Abs(InputManager.aim.x)>=0.1f || Mathf.Abs(InputManager.aim.y)>=0.1f) && coroutinaStarted == true)
		{
			Debug.Log("Stop");
			targeted = false;
			coroutinaStarted = false;
			if(targetingRoutine != null)
			{
				StopCoroutine(targetingRoutine);
				targetingRoutine = null;
			}
		}
	}

	IEnumerator Targeting(VisibleZombie vz)
	{
		position = vz.centre.position - player.position;
		while(Mathf.Abs(player.rotation.eulerAngles.y - Quaternion.LookRotation(position,Vector3.up).eulerAngles.y)>1f)
		{
			// The player's yaw moves a tenth of the remaining rotation toward the zombie per
			// frame; leaving the angle, distance or visibility limits drops the lock, after which
			// the loop keeps yielding without turning.
			if(targeted == true)
			{
				position = vz.centre.position - player.position;
				eulerRotation = Quaternion.Lerp(player.rotation,Quaternion.LookRotation(position,Vector3.up),.1f);
				player.localRotation = new Quaternion(0,eulerRotation.y,0,eulerRotation.w);
					if(vz.Angle>angle || vz.distanse>dist || vz.isVisible == false)
				{
					targeted = false;
					yield return null;
				}
			}
			yield return null;
		}
		Debug.Log("POWERNULS9");
		yield return null;
	}
}
