/*
 * Holds one scene-wide set of the four UI screen objects and the Animator parameter hashes; the
 * Animator state behaviours reach it through Instance and hide every screen before enabling the
 * one their state shows.
 */
using UnityEngine;

public class AnUIBase : MonoBehaviour {

  public static AnUIBase Instance;

  public GameObject GameScreen;
  public GameObject MenuScreen;
  public GameObject SettingsScreen;
  public GameObject LoadingScreen;

  private Animator anim;

  #region Aniamtor Params

  public static int LoadGameParam = Animator.StringToHash("LoadGame");
  public static int LoadMenuParam = Animator.StringToHash("LoadMenu");
  public static int MenuState = Animator.StringToHash("Menu");
  public static int GameState = Animator.StringToHash("Game");

  #endregion

  /// <summary>
  /// A second copy destroys its whole GameObject, so Instance stays the first one.
  /// </summary>
  void Awake() {
    if (Instance) {
      Destroy(gameObject);
    } else {
      Instance = this;
      anim = GetComponent<Animator>();
    }
  }

  public void HideAll() {
    MenuScreen.SetActive(false);
    SettingsScreen.SetActive(false);
    GameScreen.SetActive(false);
    LoadingScreen.SetActive(false);
  }
}
