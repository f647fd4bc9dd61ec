/*
 * When cullEnemies is enabled, destroys each tracked enemy farther from the player than the main
 * camera's far clip plane. The check runs every frame. It covers all enemies, or only those whose
 * controllers are listed in onlyThem.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
public class RE2EnemyCulling : MonoBehaviour
{
    public bool cullEnemies;
    public List<RE2EnemyController> onlyThem;

    private float distance
    {
        get
        {
            return Camera.main.farClipPlane;
        }
    }

    void Start()
    {

    }

    void Update()
    {
        if (cullEnemies)
            CheckSelectedEnemies(FilterEnemies(RE2EnemyBase.Zombies));
    }

    List<RE2EnemyBase> FilterEnemies(List<RE2EnemyBase> enemies)
    {
        // An empty onlyThem means every enemy in RE2EnemyBase.Zombies is checked, and that same
        // list instance is passed on.
        if (onlyThem.Count > 0)
        {
            List<RE2EnemyBase> l = new List<RE2EnemyBase>();
            foreach (var e in enemies)
            {
                if (onlyThem.Contains(e.Controller))
                {
                    l.Add(e);
                }
            }
            return l;
        }
        else
        {
            return enemies;
        }
    }

    void CheckSelectedEnemies(List<RE2EnemyBase> enemies)
    {
        for (int i = 0; i < enemies.Count; i++)
        {
            RE2EnemyBase enemy = enemies[i];
            // Example: with farClipPlane 1000, an enemy 1001 units from the player is destroyed.
            if (Vector3.Distance(PlayerHealth.Instance.transform.position, enemy.transform.position) > distance)
            {
                CullEnemy(enemy);
            }
        }
    }

    void CullEnemy(RE2EnemyBase enemy)
    {
        Destroy(enemy.gameObject);
    }
}
