using UnityEngine;

[RequireComponent (typeof(ParticleSystem))]
public class WFX_AutoDestructShuriken : MonoBehaviour {

  public bool OnlyDeactivate;
  public bool useDurationFromParticleSystem;

  /// <summary>
  /// Runs on every enable, so each activation schedules destruction (or, with OnlyDeactivate,
  /// deactivation) again.
  /// </summary>
  void OnEnable() {
    if (OnlyDeactivate) {
      StartCoroutine(Deactivate(useDurationFromParticleSystem ? GetComponent<ParticleSystem>().duration : 0.5f));
      return;
    }
    if (useDurationFromParticleSystem) {
      ParticleSystem p = GetComponent<ParticleSystem>();
      Destroy (gameObject, p.duration);
    } else {
      Destroy(gameObject, 0.5f);
    }
  }

  System.Collections.IEnumerator Deactivate(float delay) {
    yield return new WaitForSeconds(delay);
    gameObject.SetActive(false);
  }

}
