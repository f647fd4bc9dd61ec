/*
 * Forwards trigger and collision contacts to the assigned BoneMonster boss or RE2EnemyBoneMonster
 * owner. Only on triggers does it also detonate an Explosive in the hit's parents and damage other
 * enemies.
 */
using UnityEngine;

public class Projectile : MonoBehaviour {
    public BoneMonster boss;
    public RE2EnemyBoneMonster enemy;

    private void Start() {
    }
    
    private void Update() {
    }

    private void OnTriggerEnter(Collider col) {
        if (boss) {
            boss.HandleCollisionEnter(this, col);
        }

        if (enemy) {
            enemy.HandleCollisionEnter(this, col);
        }

        var explosive = col.GetComponentInParent<Explosive>();
        if (explosive) {
            explosive.Explode();
        }

        var enemyBase = col.GetComponentInParent<RE2EnemyBase>();
        // Skips the owner's own controller and any bone monster, so only other enemies take the
        // fixed 50 damage.
        if (enemyBase && enemyBase.Controller != enemy && enemyBase.GetComponent<RE2EnemyBoneMonster>() == null) {
            enemyBase.TakeDamage(50);
        }
    }

    /// <summary>
    /// Solid collisions are only forwarded; they neither explode Explosives nor deal damage.
    /// </summary>
    private void OnCollisionEnter(Collision col) {
        if (boss) {
            boss.HandleCollisionEnter(this, col.collider);
        }

        if (enemy) {
            enemy.HandleCollisionEnter(this, col.collider);
        }
    }
}
