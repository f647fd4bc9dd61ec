/*
 * Runs the main menu panel: State shows or hides it, the settings button hands over to GUICTRL's
 * settings panel while keeping the logo, and the play button plays a sound and loads the first
 * cutscene level. Escape leaves settings for the menu, or quits from the menu.
 */
using UnityEngine;

public class GUIMenu : MonoBehaviour {

  public enum MenuStates {
    Normal,
    None
  }

  public GameObject logo;
  public GameObject playButton;
  public GameObject settingsButton;

  public AudioClip play;

  private MenuStates state;
  public GameObject root { get { return gameObject; } }
  public MenuStates State {
    get { return state; }
    set {
      state = value;
      switch (state) {
        case MenuStates.Normal:
          ShowNormal();
          break;

        case MenuStates.None:
          ShowNone();
          break;

        default:
          Debug.Log(state + "Not Handled");
          break;
      }
    }
  }

  public void ShowNormal() {
    root.SetActive(true);
    logo.SetActive(true);
    playButton.SetActive(true);
    settingsButton.SetActive(true);
  }

  public void ShowSettings() {
    root.SetActive(true);
    logo.SetActive(true);
    playButton.SetActive(false);
    settingsButton.SetActive(false);
  }

  public void ShowNone() {
    root.SetActive(false);
  }

  public void OnSettingsButtonClick() {
    GUICTRL.Instance.settings.lastState = GUICTRL.GUIStates.Menu;
    GUICTRL.Instance.State = GUICTRL.GUIStates.Settings;
    // ShowSettings runs after GUICTRL has set this panel to None, so it reactivates the root with
    // just the logo behind the settings panel.
    ShowSettings();
  }

  public void OnPlayButtonClick() {
    if (State == MenuStates.Normal) {
      // The sound's object survives the scene load so the clip keeps playing after the level
      // changes.
      AudioSource source = SoundManager.PlayClip(play, transform.position);
      DontDestroyOnLoad(source.gameObject);
      SafeAnalytics.ButtonClick("Button play clicked");
      Play();
    }
  }

  void Play() {
    // Starting from the menu means no saved game is loaded, as in the campaign picker.
    RE2SaveManager.Instance.hasGameToLoad = false;
    GUICTRL.Instance.LoadLevel("Episode_1_Bridge_Cutscene_Start");
  }

  void Update() {
    if (Input.GetKeyDown(KeyCode.Escape)) {
      if (GUICTRL.Instance.State == GUICTRL.GUIStates.Settings) {
        GUICTRL.Instance.State = GUICTRL.GUIStates.Menu;
      } else {
        if (State == MenuStates.Normal) {
          Application.Quit();
        }
      }
    }
  }
}
