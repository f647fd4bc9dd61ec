/*
 * On entering its Animator state, shows only the menu screen and clears the LoadMenu flag.
 */
using UnityEngine;

public class AnUIMenu : StateMachineBehaviour {

  public bool show;

  override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
    AnUIBase.Instance.HideAll();
    AnUIBase.Instance.MenuScreen.SetActive(true);
    animator.SetBool(AnUIBase.LoadMenuParam, false);
  }
}
