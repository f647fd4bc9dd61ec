/*
 * Switches between the menu, game, loading, settings and cutscene panels: setting State first
 * drops every panel to None, then raises only the chosen one to Normal. One instance is kept
 * across duplicates; it opens on the menu in Awake and, in Start, moves to the game when a
 * PlayerHealth exists or to the cutscene for a campaign cutscene scene. Level loads go through
 * CustomLevelLoader.
 */
using UnityEngine;
using System.Collections;

public class GUICTRL : MonoBehaviour {
  public bool hideUI = false;
  public static GUICTRL Instance;
  public enum GUIStates {
    Game,
    Menu,
    Loading,
    Cutscene,
    Settings
  }
  public GUIMenu menu;
  public GUIGame game;
  public GUILoading loading;
  public GUISettings settings;
  public GUICutscene cutscene;

  private GUIStates state;
  public GUIStates State {
    get { return state; }
    set {
      // Resetting all five panels before the switch leaves just one panel raised; e.g. Settings
      // sets the game panel to None, hiding its root, then shows settings.
      state = value;
      menu.State = GUIMenu.MenuStates.None;
      game.State = GUIGame.GameStates.None;
      loading.State = GUILoading.LoadingStates.None;
      settings.State = GUISettings.SettingsState.None;
      cutscene.State = GUICutscene.CutseneStates.None;

      switch (state) {
        case GUIStates.Menu:
          menu.State = GUIMenu.MenuStates.Normal;
          break;

        case GUIStates.Game:
          game.State = GUIGame.GameStates.Normal;
          break;

        case GUIStates.Loading:
          loading.State = GUILoading.LoadingStates.Normal;
          break;

        case GUIStates.Settings:
          settings.State = GUISettings.SettingsState.Normal;
          break;
        
        case GUIStates.Cutscene:
          cutscene.State = GUICutscene.CutseneStates.Normal;
          break;

        default:
          Debug.Log(state + "Not Handled");
          break;
      }
    }
  }

	void Awake(){
		if(Instance){
			GameObject.Destroy(gameObject);
		}else{
			Instance = this;
			// Setting State here, before Start, shows the menu by default; Start may then override
			// it.
			State = GUIStates.Menu;
		}
	}

  void Start() {
    if (PlayerHealth.Instance) {
      State = GUIStates.Game;
    } else if (RE2LevelManager.Instance) {
      // A campaign level's cutscene scene shows the cutscene screen; skipping it loads that level.
      foreach (RE2LevelManager.RE2Level level in RE2LevelManager.Instance.campaingLevels) {
        if (level.cutsceneTechName == Application.loadedLevelName) {
          cutscene.StartCutscene(level.techName, GUIStates.Game);
          State = GUIStates.Cutscene;
        }
      }
    }
  }

  void Update() {
    // With mouse input, the touch control and pause buttons are hidden every frame while the game
    // is in Normal, since ShowNormal turns them back on.
    if (InputManager.useMouse) {
      if (State == GUIStates.Game && game.State == GUIGame.GameStates.Normal) {
        game.controlButtons.SetActive(false);
        game.pauseButton.SetActive(false);
      }
    }
  }

  public void LoadLevel(string name) {
    CustomLevelLoader.LoadLevel(name);
  }

  private IEnumerator LoadLevelRutine(string name, GUIStates nextState = GUIStates.Loading) {
    State = GUIStates.Loading;

    AsyncOperation loading = Application.LoadLevelAsync(name);
    while (!loading.isDone) {
      float progress = loading.progress;
       Debug.Log("Loading: "+progress);
      yield return null;
    }
    if (nextState != GUIStates.Loading) {
      State = nextState;
    }
  }
}
