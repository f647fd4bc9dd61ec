/*
 * Turns post effects on only off mobile: bloom once at start, the reflection probe only above
 * quality level 2, and blur whenever the game screen leaves its Normal state.
 */
using UnityEngine;

public class BlurController : MonoBehaviour {
  public GameObject realTimeReflectionProbe;
  public Behaviour bloomComponent;
  public Behaviour blurComponent;

  private GUIGame.GameStates lastState;
  private bool enablebale;

	// Use this for initialization
	void Start () {
    enablebale = !Application.isMobilePlatform;
    if (enablebale) {
      bloomComponent.enabled = true;
    }
    if (realTimeReflectionProbe) {
      realTimeReflectionProbe.SetActive(enablebale && QualitySettings.GetQualityLevel() > 2);
    }
  }

  void Update() {
    // Comparing with lastState applies the blur toggle only when the game state changes, not every
    // frame.
    if ((enablebale) && (lastState != GUICTRL.Instance.game.State)) {
      if (GUICTRL.Instance.game.State == GUIGame.GameStates.Normal) {
        blurComponent.enabled = false;
      }
      else {
        blurComponent.enabled = true;
      }
      lastState = GUICTRL.Instance.game.State;
    }
  }

}
