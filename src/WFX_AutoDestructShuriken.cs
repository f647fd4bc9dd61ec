using UnityEngine;

[RequireComponent (typeof(ParticleSystem))]
public class WFX_AutoDestructShuriken : MonoBehaviour {

  public bool OnlyDeactivate;
  public bool useDurationFromParticleSystem;

  /// <summary>
  /// Runs on every enable, so each activation schedules destruction again.
  /// </summary>
  void OnEnable() {
    if (useDurationFromParticleSystem) {
      ParticleSystem p = GetComponent<ParticleSystem>();
      Destroy (gameObject, p.duration);
    } else {
      Destroy(gameObject, 0.5f);
    }
  }

}
