/*
 * Spawns enemies around a zone while the object tagged WeaponCotroller.Instance is within radius,
 * up to a shared live-enemy cap. Each physics step picks a spawn point from this object's
 * children, offsets and optionally ground-snaps it, then instantiates rootObj with random info
 * from infoList. Static flags and counts are shared by every Spawn in the scene, and EnemyMode
 * chooses between the RE2EnemyBase and Zombie paths.
 */
using UnityEngine;
using System.Collections.Generic;

public class Spawn : MonoBehaviour {
	
	public float radius = 20;
	public int zombieLeft = 200;
	public bool autoDestruct = false;
	public bool ignoreLimits = false;
	public bool lineCast = false;
	public bool spawnOnRandomChild = false;
	
	[Range(1, 10)]
	public float randomRange;
	[Range(0.001f, 1f)]
	public float spawnDensity;
	public bool autoTargetPlayer;
	public static bool survival = false;
	private static bool EnemyMode = true;
	private static int enemyCount = 50;
	public static bool spawn = true;

	public GameObject rootObj;
	private Transform tForm;
	private Transform[] spawnPoints;
	
	public List<ZombieInfo> infoList;
	
	private Transform player;
	
	public bool spawnEditor = false;
	
	void Awake ()
	{
		tForm = transform;
		
		// Only direct children become spawn points, in hierarchy order; FindNearestSpawnPoint
		// later reorders this array in place.
		spawnPoints = new Transform[tForm.childCount];
		int i = 0;
		foreach (Transform t in tForm) {
			spawnPoints [i] = t;
			i++;
		}
		
		player = GameObject.FindGameObjectWithTag ("Player").transform;
	}
	
	void Start ()
	{
		
	}
	
	void FixedUpdate ()
	{
		// At most one enemy spawns per physics step, so with the default cap of 50 a zone fills
		// over 50 steps unless ignoreLimits lets it go past the cap.
		if (Vector3.Distance (transform.position, WeaponCotroller.Instance.transform.position) < radius) {
			if (!spawn || zombieLeft <= 0) {
				// Survival is won only when this zone's count is used up (0, or below after a manual
				// spawn) and no zombie is left alive.
				if (survival == true && zombieLeft <= 0 && (EnemyMode ? RE2EnemyBase.Zombies.Count : Zombie.zombies.Count) == 0) {
					PlayerHealth.Instance.YouWinBitch ();
					if (GUICTRL.Instance.game.State != GUIGame.GameStates.GameEnd)
						GUICTRL.Instance.game.OnWin ();
				}
			} else if (enemyCount > (EnemyMode ? RE2EnemyBase.Zombies.Count : Zombie.zombies.Count) || ignoreLimits) {   
				//Spawn zimbie
				if (EnemyMode) {
					CreateEnemy (FindNearestSpawnPoint ());
				} else {
					CreateZimbie (FindNearestSpawnPoint ());
				}	
				zombieLeft--;
			}
		}
	
		// One-shot manual spawn that ignores distance, caps and spawn, then clears itself; it can
		// push zombieLeft below zero.
		if (spawnEditor) {
			if (EnemyMode) {
				CreateEnemy (FindNearestSpawnPoint ());
			} else {
				CreateZimbie (FindNearestSpawnPoint ());
			}			
			zombieLeft--;
			spawnEditor = false;
		}
	}
	
	public void CreateZimbie (Vector3 pos)
	{	
		// Scatters the point by up to randomRange on x and z; y is left for ProjectCoords.
		pos += new Vector3 (Random.Range (-randomRange, randomRange), 0, Random.Range (-randomRange, randomRange));
		pos = ProjectCoords (pos);
		GameObject z = Instantiate (rootObj, pos, Quaternion.identity);
		Zombie zE = z.GetComponent<Zombie> ();
		zE.zombieInfo = infoList [Random.Range (0, infoList.Count)];
		
		if (autoTargetPlayer) {
			// attack now
			zE.transform.rotation = Quaternion.LookRotation (player.position - zE.transform.position, Vector3.up);	
			// kill rotation on x, z , becasue we computing forward direction. Would be no need to do this if target was another zombie
			zE.transform.rotation = Quaternion.Euler (0, zE.transform.eulerAngles.y, 0);	
			// fix rotation
			zE.target = PlayerHealth.Instance.transform;
			zE.playerSpoted = true;
		}
		// Called only on this path, so subclasses overriding it never see RE2EnemyBase spawns.
		OnSpawned (zE);
	}
	
	public RE2EnemyBase CreateEnemy (Vector3 pos)
	{	
		
		pos += new Vector3 (Random.Range (-randomRange, randomRange), 0, Random.Range (-randomRange, randomRange));
		pos = ProjectCoords (pos);
		GameObject z = Instantiate (rootObj, pos, Quaternion.identity);
		RE2EnemyBase zE = z.GetComponent<RE2EnemyBase> ();
		zE.Info = infoList [Random.Range (0, infoList.Count)];
	
		if (autoTargetPlayer) {
			// attack now
			zE.transform.rotation = Quaternion.LookRotation (player.position - zE.transform.position, Vector3.up);	
			// kill rotation on x, z , becasue we computing forward direction. Would be no need to do this if target was another zombie
			zE.transform.rotation = Quaternion.Euler (0, zE.transform.eulerAngles.y, 0);	
			// fix rotation
			zE.autoTargetPlayer = true;
		}
		return zE;
	}
	
	Vector3 ProjectCoords (Vector3 pos)
	{
		Vector3 newPos = pos;
		RaycastHit hit;
		if (lineCast) {
			// Casts from one unit above down to the point; with no hit the point is kept, so
			// positions under floating geometry stay unsnapped.
			if (Physics.Linecast (pos + Vector3.up, pos, out hit)) {
				newPos = hit.point;
			} 
		}
		return newPos;
	}
	
	Vector3 FindNearestSpawnPoint ()
	{
		if (spawnPoints.Length > 0) {
			if (spawnOnRandomChild == true) {
				return spawnPoints [Random.Range (0, spawnPoints.Length)].position;
			}
			
			// With spawnDensity 0.25 and 10 children, num is ceil(2.5) = 3, so the spawn is one of
			// the 3 children closest to the player.
			int num = Mathf.CeilToInt (spawnDensity * spawnPoints.Length);
			
			Vector3[] nearestPoints = new Vector3[num];
			// The sort works in place on spawnPoints, which is why the loop below reads the
			// nearest points straight from spawnPoints.
			Transform[] SortedTs = SortByDistanceFrom (spawnPoints, player.position);
			for (int i = 0; i < nearestPoints.Length; i++) {
				nearestPoints [i] = spawnPoints [i].position;
			}
		
			return nearestPoints [Random.Range (0, nearestPoints.Length)];
		} else {
			return transform.position;
		}
	}
	
	/// <summary>
	/// Bubble sort by squared distance, which avoids square roots and still yields nearest-first
	/// order; returns the same array it was given.
	/// </summary>
	Transform[] SortByDistanceFrom (Transform[] arr, Vector3 point)
	{
		Transform temp;
		float currentDistance = 0;
		for (int j = 1; j < arr.Length; j++)
			for (int i = 0; i < arr.Length - j; i++) {
				currentDistance = (arr [i].position - point).sqrMagnitude;
				if (currentDistance > (arr [i + 1].position - point).sqrMagnitude) {
					//swap the elements!
					temp = arr [i];
					arr [i] = arr [i + 1];
					arr [i + 1] = temp;
				} 
			} 
		return arr;
	}
	
	protected virtual void OnSpawned (Zombie z)
	{
	}
}
