/*
 * Shows or hides the cutscene panel through State and remembers the level to open; StartCutscene
 * must be called before SkipCutscene, which loads the stored level.
 */
using UnityEngine;

public class GUICutscene : MonoBehaviour {

  public enum CutseneStates {
    None,
    Normal
  }

  private string cNextLevel;
  private GUICTRL.GUIStates cNextState;
  public GameObject skipButton;

  private CutseneStates state;
  /// <summary>
  /// root is this object itself, so None disables this component's own GameObject.
  /// </summary>
  public GameObject root { get { return gameObject; } }
  public CutseneStates State {
    get { return state; }
    set {
      state = value;
      switch (state) {
        case CutseneStates.None:
          root.SetActive(false);
          break;

        case CutseneStates.Normal:
          root.SetActive(true);
          break;

        default:
          break;
      }
    }
  }

  /// <summary>
  /// Flips the skip button between shown and hidden on each call.
  /// </summary>
  public void ToggleSkipButton() {
    skipButton.SetActive(!skipButton.activeSelf);
  }

  public void StartCutscene(string nextLevel, GUICTRL.GUIStates nextState) {
    cNextLevel = nextLevel;
    cNextState = nextState;
  }

  public void SkipCutscene() {
    Application.LoadLevel(cNextLevel);
  }
}
