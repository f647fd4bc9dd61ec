using UnityEngine;

/// <summary>
/// Spawns the blast and flame effects. The effect prefabs clean themselves up.
/// </summary>
public class ExplosionManager : MonoBehaviour {
  public static ExplosionManager Instance;

  public GameObject explosionPrefab;
  public GameObject flamePrefab;

  void Awake() {
    Instance = this;
  }

  public GameObject MakeExplosion(Vector3 position) {
    if (!explosionPrefab) {
      return null;
    }
    return Instantiate(explosionPrefab, position, Quaternion.identity);
  }

  /// <summary>
  /// The flame becomes a child of the mount, at its position, so it burns where the mount goes.
  /// </summary>
  public GameObject MakeFlame(Transform mount) {
    if (!flamePrefab) {
      return null;
    }
    GameObject flame = Instantiate(flamePrefab, mount.position, mount.rotation);
    flame.transform.SetParent(mount);
    return flame;
  }
}
