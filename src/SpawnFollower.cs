/*
 * When the base Spawn reports a spawned zombie, a coroutine sends it to path[0] with spotting
 * cleared. Once it is within 3 units, the coroutine retargets it at the player and marks it
 * spotted.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SpawnFollower : Spawn
{
    public GameObject[] path;

    Zombie zombie;

    protected override void OnSpawned(Zombie z)
    {
        zombie = z;
        StartCoroutine(Follow(z));
    }

    public IEnumerator Follow(Zombie zombie)
    {
        zombie.target = path[0].transform;
        zombie.playerSpoted = false;
        while (Vector3.Distance(zombie.transform.position, path[0].transform.position) > 3)
        {
            
            yield return null;
        }

        zombie.target = PlayerHealth.Instance.transform;
        zombie.playerSpoted = true;
    }
}
