/*
 * Keeps the level topped up to 50 zombies by spawning around spawn points. Awake gathers points
 * from its own children and SpawnsStatic's children, and starts a coroutine that re-sorts
 * SortedDistanseToSpawn by distance every frame. Update starts SpawnNew whenever the Zombie
 * registry holds fewer than 50 and no spawn run is active. SpawnNew clears spawning when done, so
 * a later drop below 50 starts a new run.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ZombiesSpawn : MonoBehaviour {

	public static ZombiesSpawn Instance;
	public Transform[] Spawns;
	public Transform SpawnsStatic;
	public int[] countsZombies;
	public GameObject Zombies;
	public int countZombies;
	float timeUpdate=0;
	Transform player;

	public List<DistanseToPlayer> SortedDistanseToSpawn;

	bool spawned = false;
	Coroutine spawning;

	void Awake()
	{
		Instance = this;
		Spawns = new Transform[transform.childCount + SpawnsStatic.childCount];
		countsZombies = new int[transform.childCount];

		for(int i=0; i<Spawns.Length; i++)
		{
			if(i<transform.childCount)
				Spawns[i] = transform.GetChild(i);
			else 
				for(int j=0; j+i<Spawns.Length; j++)
			{
				Spawns[i] = SpawnsStatic.GetChild(j);
			}
		}


		StartCoroutine(SortMass());
	}

	void Update()
	{

		if(Zombie.zombies.Count < 50 && spawned == false && spawning == null)
		{
			Debug.Log("Spawn!");
				spawning = StartCoroutine(SpawnNew());
				if(Zombie.zombies.Count >= 50)
				{
					spawned = true;
					StopCoroutine(spawning);
				}
		}
	}

	IEnumerator SpawnNew()
	{

		// One zombie per frame until the registry reaches 50, each in a random horizontal
		// direction at a random distance between 0 and the spawn point's SphereCollider radius
		// plus 1.
		while(Zombie.zombies.Count <50)
		{
			int rand = Random.Range(0,Spawns.Length);

			Vector3 pointSpawn = new Vector3(Random.Range(-10,11),0,Random.Range(-10,11)).normalized * Random.Range(0, Spawns[rand].GetComponent<SphereCollider>().radius+1);
			GameObject preobj = Instantiate (Zombies,Spawns[rand].transform.position + pointSpawn, Spawns[rand].transform.rotation);
			countZombies++;
			yield return null;
		}

		spawning = null;
		yield return null;
	}

	void OnDisable()
	{
		// Deactivation stops the spawning coroutine, so the next Update may start it again.
		spawning = null;
	}

	IEnumerator SortMass()
	{
		while(true)
		{

			if(SortedDistanseToSpawn.Count>0)
			{
				for(int i=0; i<SortedDistanseToSpawn.Count-1; i++)
				{
					for (int j=i+1; j<SortedDistanseToSpawn.Count; j++)
					{
						if (SortedDistanseToSpawn[i].Distanse>SortedDistanseToSpawn[j].Distanse)
						{
							DistanseToPlayer temp = SortedDistanseToSpawn[i];
							SortedDistanseToSpawn[i] = SortedDistanseToSpawn[j];
							SortedDistanseToSpawn[j] = temp;
						}
					}

				}

			}
			yield return null;
		}
	}

}
