using UnityEngine;

/// <summary>
/// Something that blows up: a barrel, an explosive enemy, a thrown grenade or a rocket. Hits take
/// its health; at zero, or when told to, it explodes once. The defaults serve a grenade, which adds
/// this component and sets nothing.
/// </summary>
public class Explosive : MonoBehaviour {
  public float health = 10;
  /// <summary>
  /// Spawned at the blast when set.
  /// </summary>
  public GameObject blood;
  /// <summary>
  /// Damage at the centre of the blast, and the force that pushes bodies; both fall to none at the
  /// radius.
  /// </summary>
  public float explosionForce = 100;
  public float radius = 5;

  bool exploded;

  public void Hit(float damage) {
    if (exploded) {
      return;
    }
    health -= damage;
    if (health <= 0) {
      health = 0;
      Explode();
    }
  }

  public void Explode() {
    if (exploded) {
      return;
    }
    exploded = true;

    Vector3 center = transform.position;

    if (ExplosionManager.Instance) {
      ExplosionManager.Instance.MakeExplosion(center);
    }
    if (blood) {
      Instantiate(blood, center, Quaternion.identity);
    }

    HurtAround(center);
    PushBodies(center);

    // A thrown grenade or a rocket is used up; barrels and enemies stay where they are.
    if (GetComponent<RE2WeaponGrenadeFlying>()) {
      Destroy(gameObject);
    }
  }

  /// <summary>
  /// 1 at the centre, 0 at the radius and beyond.
  /// </summary>
  float Falloff(Vector3 center, Vector3 pos) {
    if (radius <= 0) {
      return 0;
    }
    return Mathf.Clamp01(1 - Vector3.Distance(center, pos) / radius);
  }

  void HurtAround(Vector3 center) {
    foreach (RE2EnemyBase enemy in FindObjectsOfType<RE2EnemyBase>()) {
      int dmg = Mathf.RoundToInt(explosionForce * Falloff(center, enemy.transform.position));
      if (enemy.Alive && dmg > 0) {
        enemy.TakeDamage(dmg);
      }
    }

    foreach (Zombie zombie in FindObjectsOfType<Zombie>()) {
      int dmg = Mathf.RoundToInt(explosionForce * Falloff(center, zombie.transform.position));
      if (zombie.alive && dmg > 0) {
        zombie.TakeDamage(dmg);
      }
    }

    // The player is inactive while driving; the car takes the blast then.
    PlayerHealth player = PlayerHealth.Instance;
    if (player && player.Alive && player.gameObject.activeInHierarchy) {
      float dmg = explosionForce * Falloff(center, player.transform.position);
      if (dmg > 0) {
        player.currentHealth -= dmg;
      }
    }

    foreach (RE2Car car in FindObjectsOfType<RE2Car>()) {
      float dmg = explosionForce * Falloff(center, car.transform.position);
      if (dmg > 0) {
        car.TakeDamage(dmg);
      }
    }

    // Other explosives may go off in turn; each explodes only once, so chains end.
    foreach (Explosive other in FindObjectsOfType<Explosive>()) {
      if (other == this || other.exploded) {
        continue;
      }
      float dmg = explosionForce * Falloff(center, other.transform.position);
      if (dmg > 0) {
        other.Hit(dmg);
      }
    }
  }

  /// <summary>
  /// Pushes every free body within the radius away from the centre: the force acts for one physics
  /// step, given as the impulse it makes in that step. Runs after the damage, so fresh ragdolls are
  /// pushed too.
  /// </summary>
  void PushBodies(Vector3 center) {
    foreach (Rigidbody body in FindObjectsOfType<Rigidbody>()) {
      if (body.isKinematic || body.gameObject == gameObject) {
        continue;
      }
      float k = Falloff(center, body.transform.position);
      if (k <= 0) {
        continue;
      }
      Vector3 dir = body.transform.position - center;
      dir = (dir.sqrMagnitude > 0) ? dir.normalized : Vector3.up;
      body.AddForce(dir * (explosionForce * k * Time.fixedDeltaTime), ForceMode.Impulse);
    }
  }
}
