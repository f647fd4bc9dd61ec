/*
 * Drives the in-game HUD: setting State picks which buttons and panels are visible and sets
 * Time.timeScale for Normal (1), Pause (0) and weapon choice (0.1); GameEnd, Cutscene and None
 * leave it as it is. Button handlers move between states or restart and leave the level. Ad banner
 * clicks, interstitial impressions, Escape and app pause lead to Pause, as does a time scale
 * dropping to zero during Normal.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class GUIGame : MonoBehaviour {

  public enum GameStates {
    Normal,
    Pause,
    WeaponChange,
    GameEnd,
    Cutscene,
    None
  }

  /// <summary>
  /// Picks between the always-visible weapon buttons and the choose button with its pop-up screen.
  /// </summary>
  public bool legacyWeaponUI;

  public GameObject[] normal;
  public GameObject controlButtons;
  public GameObject pauseButton;
  public GameObject playBackButton;
  public GameObject menuButton;
  public GameObject restartButton;
  public GameObject weaponButtons;
  public GameObject settingsButton;
  public GameObject weaponChooseButton;
  public GameObject weaponChooseScreen;
  public Image blackScreen;
  public Image comingSoonScreen;
  public EndGameWidget endGameWidget;
  public EndGameWidget winGameWidget;
  /// <summary>
  /// Set by OnWin and OnEnd after GameEnd is entered; read one second later by ActivateWidget.
  /// </summary>
  private bool win;
  private GameStates state;
  private float weaponCooseTimeScale = 0.1f;
  public GameObject root { get { return gameObject; } }
  public GameStates State {
    get { return state; }
    set {
      state = value;
      switch (state) {
        case GameStates.Normal:
          ShowNormal();
          Time.timeScale = 1f;
          break;

        case GameStates.Pause:
          ShowPause();
          Time.timeScale = 0f;
          break;

        case GameStates.GameEnd:
          // Every RE2EnemyBase in the scene is muted before the end screen appears.
          DisableZombieSounds();
          ShowGameEnd();
          break;

        case GameStates.Cutscene:
          ShowCutScene();
          break;

        case GameStates.None:
          ShowNone();
          break;

        case GameStates.WeaponChange:
          ShowWeaponChange();
          Time.timeScale = weaponCooseTimeScale;
          break;

        default:
          Debug.Log(state + "Not Handled");
          break;
      }
    }
  }

  private void DisableZombieSounds() {
    RE2EnemyBase[] res = (RE2EnemyBase[])FindObjectsOfType(typeof(RE2EnemyBase));
    for (int i = 0; i < res.Length; i++) {
      res[i].GetComponent<RE2EnemyBase>().muted = true;
    }
  }

  private void ShowCutScene() {
    ShowNone();
  }

  public void ShowNormal() {
    root.SetActive(true);
    foreach (GameObject g in normal) {
      g.SetActive(true);
    }

    controlButtons.SetActive(true);
    pauseButton.SetActive(true);
    settingsButton.SetActive(false);
    playBackButton.SetActive(false);
    menuButton.SetActive(false);
    restartButton.SetActive(false);
    endGameWidget.gameObject.SetActive(false);
    winGameWidget.gameObject.SetActive(false);

    if (legacyWeaponUI) {
      weaponButtons.SetActive(true);
    } else {
      weaponChooseButton.SetActive(true);
      weaponChooseScreen.SetActive(false);
    }
  }

  private void ShowWeaponChange() {
    root.SetActive(true);
    controlButtons.SetActive(false);
    pauseButton.SetActive(false);
    settingsButton.SetActive(false);
    playBackButton.SetActive(false);
    menuButton.SetActive(false);
    restartButton.SetActive(false);
    endGameWidget.gameObject.SetActive(false);
    winGameWidget.gameObject.SetActive(false);

    if (legacyWeaponUI) {
      weaponButtons.SetActive(false);
    } else {
      weaponChooseScreen.SetActive(true);
      weaponChooseButton.SetActive(false);
    }

    foreach (GameObject g in normal) {
      g.SetActive(false);
    }
  }

  public void ShowPause() {
    root.SetActive(true);
    playBackButton.SetActive(true);
    menuButton.SetActive(true);
    restartButton.SetActive(true);
    settingsButton.SetActive(true);
    controlButtons.SetActive(false);
    pauseButton.SetActive(false);
    endGameWidget.gameObject.SetActive(false);
    winGameWidget.gameObject.SetActive(false);

    if (legacyWeaponUI) {
      weaponButtons.SetActive(false);
    } else {
      weaponChooseScreen.SetActive(false);
      weaponChooseButton.SetActive(false);
    }

    foreach (GameObject g in normal) {
      g.SetActive(false);
    }
  }

  public void ShowSettings() {
    root.SetActive(true);
    menuButton.SetActive(true);
    playBackButton.SetActive(true);
    restartButton.SetActive(true);
    settingsButton.SetActive(false);
    controlButtons.SetActive(false);
    pauseButton.SetActive(false);
    endGameWidget.gameObject.SetActive(false);
    winGameWidget.gameObject.SetActive(false);

    if (legacyWeaponUI) {
      weaponButtons.SetActive(false);
    } else {
      weaponChooseScreen.SetActive(false);
      weaponChooseButton.SetActive(false);
    }

    foreach (GameObject g in normal) {
      g.SetActive(false);
    }
  }

  public void ShowGameEnd() {
    root.SetActive(true);
    menuButton.SetActive(true);
    restartButton.SetActive(true);
    settingsButton.SetActive(false);
    controlButtons.SetActive(false);
    pauseButton.SetActive(false);

    if (legacyWeaponUI) {
      weaponButtons.SetActive(false);
    } else {
      weaponChooseScreen.SetActive(false);
      weaponChooseButton.SetActive(false);
    }

    foreach (GameObject g in normal) {
      g.SetActive(false);
    }
    // The delay lets win be set first: OnWin and OnEnd assign it only after State has run this
    // method.
    Invoke("ActivateWidget", 1f);
  }

  void ActivateWidget() {
    if (win) {
      winGameWidget.gameObject.SetActive(true);
      endGameWidget.gameObject.SetActive(false);
    } else {
      endGameWidget.gameObject.SetActive(true);
      winGameWidget.gameObject.SetActive(false);
    }
  }

  public void ShowNone() {
    root.SetActive(false);
  }

  void OnEnable() {
    // Subscribing here and removing in OnDisable ties the ad handlers to this object being active.
    AMEvents.Ad.Banner.Click += HandleBanner;
    AMEvents.Ad.Interstitial.Impression += HandleBanner;
  }

  void Awake() {
    // Near-instant fades clear the black screen colour and the coming-soon image alpha at start;
    // they go through GUICTRL.Instance, so GUICTRL must have woken first.
    GUICTRL.Instance.game.blackScreen.CrossFadeColor(Color.clear, 0.01f, true, true);
    GUICTRL.Instance.game.comingSoonScreen.CrossFadeAlpha(0, 0.01f, true);
  }

  void OnDisable() {
    AMEvents.Ad.Banner.Click -= HandleBanner;
    AMEvents.Ad.Interstitial.Impression -= HandleBanner;
  }

  void HandleBanner() {
    // The pause comes 0.1 s later; OnPauseButtonClick cancels any pending call, so repeated ad
    // events within that time pause only once.
    Invoke("OnPauseButtonClick", 0.1f);
  }

  void Update() {
    // Escape pauses from Normal and returns to the game from any other state except GameEnd, going
    // through GUICTRL so other panels close too.
    if (Input.GetKeyDown(KeyCode.Escape)) {
      if (State != GameStates.GameEnd) {
        if (State == GameStates.Normal) {
          OnPauseButtonClick();
        } else {
          GUICTRL.Instance.State = GUICTRL.GUIStates.Game;
        }
      }
    }
    if (State == GameStates.Normal) {
      // Anything that drops the time scale to zero while in Normal switches the HUD to Pause.
      if (Time.timeScale < float.Epsilon) {
        State = GameStates.Pause;
      }
    }
  }

  public void OnPauseButtonClick() {
    CancelInvoke("OnPauseButtonClick");
    State = GameStates.Pause;
  }

  public void OnRestartButtonClick() {
    // Only a saved game for this same level, outside an arena, is reloaded before the scene
    // restarts.
    if (RE2SaveManager.Instance && RE2SaveManager.Instance.hasGameToLoad && !ArenaController.Instance && RE2SaveManager.Instance.savedState.level == Application.loadedLevelName) {
      RE2SaveManager.Instance.LoadGame(true);
    }
    Application.LoadLevel(Application.loadedLevel);
    AMEvents.AMEvents.Instance.Invoke("OnNewScene", 0.1f);
  }

  public void OnMenuButtonClick() {
    // Time scale is reset first because the menu may be left from Pause (0) or weapon choice
    // (0.1).
    Time.timeScale = 1f;
    if (RE2LevelManager.Instance) {
      // With a level manager the menu loads by name through CustomLevelLoader; otherwise build
      // index 0 is loaded.
      GUICTRL.Instance.LoadLevel(RE2LevelManager.Instance.menuLevelName);
    } else {
      Application.LoadLevel(0);
    }

  }

  public void OnNexLevelButtonClick() {
    if (RE2LevelManager.Instance) {
      RE2LevelManager.Instance.loadCampaingScreenAfterMenuLoaded = true;
    }
    OnMenuButtonClick();
  }

  IEnumerator SwtichGarageCameraDelayed(float delay) {
    AsyncOperation loading = Application.LoadLevelAsync(0);
    while (!loading.isDone) {
      yield return null;
    }
    yield return new WaitForSeconds(delay);
    Debug.Log("switching camera to 1. re2gcm: " + RE2GarageCameraManager.Instance);
    RE2GarageCameraManager.Instance.SwitchCamera(1);
  }

  public void OnWeaponChooseButtonClick() {
    State = GameStates.WeaponChange;
  }

  public void OnSettingsButtonClick() {
    // Recording Game lets the settings Back button return here; ShowSettings runs after GUICTRL
    // has set this panel to None, so it reactivates the root with the pause-style buttons.
    GUICTRL.Instance.settings.lastState = GUICTRL.GUIStates.Game;
    GUICTRL.Instance.State = GUICTRL.GUIStates.Settings;
    ShowSettings();
  }

  public void OnPlayBackButtonClick() {
    // From the settings view State is None, so the HUD is left unchanged and only NGameMenu is
    // notified, when present.
    if (State != GameStates.None)
      State = GameStates.Normal;

    if (NGameMenu.Instance) {
      NGameMenu.Instance.OnPlayBackButton_Click();
    }
  }

  public void OnWin() {
    State = GameStates.GameEnd;
    win = true;
    if (RE2SaveManager.Instance) {
      // A won level clears the saved game so restart will not reload it.
      RE2SaveManager.Instance.hasGameToLoad = false;
    }
    if (RE2LevelManager.Instance && !ArenaController.Instance) {
      // Unlocks the level after this one: e.g. if this level is index 3, unlockedLevel becomes 4;
      // arena games skip this.
      RE2LevelManager.Instance.unlockedLevel = RE2LevelManager.Instance.GetLevelIndex(Application.loadedLevelName) + 1;
    }
  }

  public void OnEnd() {
    State = GameStates.GameEnd;
    win = false;
  }

  void OnApplicationPause() {
    // Unity calls this on both pause and resume, but only Normal is acted on, so leaving the app
    // mid-play pauses the HUD.
    if (State == GameStates.Normal) {
      OnPauseButtonClick();
    }
  }
}
