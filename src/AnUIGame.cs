/*
 * On entering its Animator state, shows only the game screen and clears the LoadGame flag.
 */
using UnityEngine;

public class AnUIGame : StateMachineBehaviour {

  public bool show;

  override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
    AnUIBase.Instance.HideAll();
    AnUIBase.Instance.GameScreen.SetActive(true);
    animator.SetBool(AnUIBase.LoadGameParam, false);
  }
}
