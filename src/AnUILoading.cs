/*
 * On entering its Animator state, hides the other screens and shows the loading screen.
 */
using UnityEngine;

public class AnUILoading : StateMachineBehaviour {

  override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
    AnUIBase.Instance.HideAll();
    AnUIBase.Instance.LoadingScreen.SetActive(true);
  }
}
