/*
 * Companion that each frame paths its NavMeshAgent toward the player and picks an enemy to shoot,
 * limited by a shootDelta cooldown. Target choice sorts a copy of the live zombie list against
 * this transform and takes the first that passes RayCastToEnemy. It then may switch to an
 * explosive zombie close to that target.
 */
using UnityEngine;
using System.Collections.Generic;

public class RE2Companion : MonoBehaviour {
    NavMeshAgent agent;


    [RangeAttribute(0, 1)]
    public float accuracy;
    public float shootDelta;
    float lastShoot;

    private void Awake()
    {
        agent = GetComponent<NavMeshAgent>();
    }

    // Update is called once per frame
    void Update () {
        UpdateWalking();
        UpdateShooting();
	}

    void UpdateWalking()
    {
        // Pathfinding
        agent.SetDestination(GetCurrentTarget());
    }

    Vector3 GetCurrentTarget()
    {
        var target = PlayerHealth.Instance.transform.position;

        return target;
    }

    void UpdateShooting() {
        var aim = GetEnemy();

        if (aim)
        {
            // Aiming
            Aim(aim);

            // Shooting
            if (Time.timeSinceLevelLoad > lastShoot + shootDelta)
                Shoot(aim);
        }
    }

    void Aim(RE2EnemyBase enemy) {

    }

    /// <summary>
    /// Shooting only records lastShoot here, so the next shot waits at least shootDelta seconds.
    /// </summary>
    void Shoot(RE2EnemyBase enemy) {
        lastShoot = Time.timeSinceLevelLoad;
    }

    // Util

    RE2EnemyBase GetEnemy()
    {
        RE2EnemyBase target = null;

        // The static registry is copied to an array before sorting, so the shared list's order is
        // left alone.
        var zombies = RE2EnemyBase.Zombies.ToArray();
        RE2Utility.RE2TransformUtils.SortTransforms(ref zombies, transform);

        for (int i = 0; i < zombies.Length; i++)
        {
            if (RayCastToEnemy(zombies[i]))
            {
                target = zombies[i];
                break;
            }
        }

        List<RE2EnemyBase> explosives = new List<RE2EnemyBase>();

        for (int i = 0; i < zombies.Length; i++)
        {
            if (zombies[i].Info.explosive)
                explosives.Add(zombies[i]);
        }

        if (target)
        {
            // Any explosive within 3 units of the chosen target that also passes the check
            // replaces it; with several, the last one in sorted order wins.
            for (int i = 0; i < explosives.Count; i++)
            {
                if (Vector3.Distance(target.transform.position, explosives[i].transform.position) < 3 &&
                    RayCastToEnemy(explosives[i]))
                    target = explosives[i];
            }
        }

        return target;
    }

    bool RayCastToEnemy(RE2EnemyBase enemy)
    {
        return false;
    }
}
