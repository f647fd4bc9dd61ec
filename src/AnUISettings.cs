/*
 * On entering its Animator state, hides the other screens and shows the settings screen.
 */
using UnityEngine;

public class AnUISettings : StateMachineBehaviour {

  override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
    AnUIBase.Instance.HideAll();
    AnUIBase.Instance.SettingsScreen.SetActive(true);
  }
}
