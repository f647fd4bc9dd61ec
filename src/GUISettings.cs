/*
 * Shows the settings panel in Normal with the touch sensitivity control on mobile and the mouse
 * one elsewhere; its Back button restores whichever GUICTRL state opened it.
 */
using UnityEngine;

public class GUISettings : MonoBehaviour {

  public enum SettingsState {
    None,
    Normal
  }

  public GameObject mouseSence;
  public GameObject touchSence;
  /// <summary>
  /// Set by the menu or game before opening settings; its default is Game, the first enum value.
  /// </summary>
  public GUICTRL.GUIStates lastState;

  private SettingsState state;
  public GameObject root { get { return gameObject; } }
  public SettingsState State {
    get { return state; }
    set {
      state = value;
      switch (state) {
        case SettingsState.None:
          root.SetActive(false);
          break;

        case SettingsState.Normal:
          root.SetActive(true);
          if (Application.isMobilePlatform) {
            mouseSence.SetActive(false);
            touchSence.SetActive(true);
          } else {
            touchSence.SetActive(false);
            mouseSence.SetActive(true);
          }
          break;

        default:
          Debug.Log("Not implemented");
          break;
      }
    }
  }

  public void OnBackButtonClick() {
    GUICTRL.Instance.State = lastState;
  }
}
