// The GUI canvas each scene holds (the canvas prefab of the editor): GUICTRL with its screens (menu; game HUD with
// on-screen controls, pause and end panels; loading; settings; cutscene), the animator switcher over the same screens,
// the health overlay, and the HUD parts in-level scripts use (ammo counts, reload button, car and arena HUD).
// Every part is reached by its object name with Hud(name).
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static partial class Scenes
{
    /// The canvas built last (the one the scene being built holds) and its game screen.
    public static GameObject GuiCanvas;
    public static GUIGame GuiGame;

    /// A part of the last built canvas by object name, active or not (e.g. Hud("BulletsCount")).
    public static GameObject Hud(string name)
    {
        foreach (Transform t in GuiCanvas.GetComponentsInChildren<Transform>(true))
            if (t.name == name)
                return t.gameObject;
        return null;
    }

    /// Builds the canvas as an inactive root; the scene wakes it with the rest, before the player (PlayerHealth
    /// finds the "HealthBar" and "CanvasController" tags in its Awake).
    public static GameObject Gui()
    {
        GameObject root = GuiNode("Canvas", null, typeof(Canvas), typeof(GUICTRL));
        root.tag = "CanvasController";
        ((RectTransform)root.transform).sizeDelta = new Vector2(Screen.width, Screen.height);
        Transform r = root.transform;
        GUICTRL ctrl = root.GetComponent<GUICTRL>();
        GuiCanvas = root;
        GuiNode("EventSystem", r, typeof(EventSystem));
        // The damage overlay: PlayerHealth drives its alpha.
        GameObject health = GuiStretch(GuiNode("HealthBar", r, typeof(Image)));
        health.tag = "HealthBar";
        health.GetComponent<Image>().color = new Color(1f, 0f, 0f, 0f);

        GUIMenu menu = GuiNode("Menu", r, typeof(GUIMenu)).GetComponent<GUIMenu>();
        Transform m = menu.transform;
        menu.logo = GuiNode("Logo", m, typeof(Image));
        menu.logo.GetComponent<Image>().sprite = Icon("Logo");
        menu.playButton = GuiButton("PlayButton", m, menu.OnPlayButtonClick);
        menu.settingsButton = GuiButton("SettingsButton", m, menu.OnSettingsButtonClick);
        menu.play = Sound("MenuPlay");

        GUIGame game = GuiGame = GuiNode("Game", r, typeof(GUIGame), typeof(MeleeButtonHider)).GetComponent<GUIGame>();
        Transform g = game.transform;
        // On-screen controls (touch): sticks, fire with its debug label, melee; raised above an ad banner.
        GameObject controls = GuiStretch(GuiNode("Controls", g, typeof(BannerFixxxer)));
        GuiNode("MoveJoystick", controls.transform, typeof(Image), typeof(Joystick));
        GuiNode("LookJoystick", controls.transform, typeof(Image), typeof(Joystick));
        GameObject fire = GuiNode("FireButton", controls.transform, typeof(Image));
        GuiText("FireButtonText", fire.transform, "").gameObject.AddComponent<FireButtonTextDebugger>();
        game.GetComponent<MeleeButtonHider>().button = GuiNode("MeleeButton", controls.transform, typeof(Image));
        game.controlButtons = controls;
        // Shown in play only: the legacy weapons' counts (WeaponCotroller) with the reload button, and the car HUD.
        GameObject ammo = GuiNode("Ammo", g);
        GuiText("BulletsCount", ammo.transform, "");
        GuiText("BulletsAll", ammo.transform, "");
        GameObject reload = GuiButton("ReloadButton", ammo.transform);
        reload.GetComponent<Button>().onClick.AddPersistentListener(reload.AddComponent<ReloadButton>().OnButtonClick);
        GameObject car = GuiNode("CarUI", g, typeof(RE2CarInterface));
        GuiNode("FuelIndicator", car.transform, typeof(Image), typeof(Scrollbar), typeof(RE2FuelIndicator));
        GuiNode("CarHealthIndicator", car.transform, typeof(Image), typeof(Scrollbar), typeof(RE2CarHealthIndicator));
        foreach (RE2FuelIndicator bar in car.GetComponentsInChildren<RE2FuelIndicator>(true))
            bar.bar = bar.GetComponent<Scrollbar>();
        game.normal = new[] { ammo, car };
        game.pauseButton = GuiButton("PauseButton", g, game.OnPauseButtonClick);
        game.playBackButton = GuiButton("ResumeButton", g, game.OnPlayBackButtonClick);
        game.restartButton = GuiButton("RestartButton", g, game.OnRestartButtonClick);
        game.menuButton = GuiButton("MenuButton", g, game.OnMenuButtonClick);
        game.settingsButton = GuiButton("GameSettingsButton", g, game.OnSettingsButtonClick);
        // Legacy weapon buttons (AmmoChooseLegacy) and the weapon chooser (RE2WeaponManager): one button a weapon.
        game.weaponButtons = GuiNode("WeaponButtons", g);
        game.weaponChooseButton = GuiButton("WeaponChooseButton", g, game.OnWeaponChooseButtonClick);
        game.weaponChooseScreen = GuiNode("WeaponChooseScreen", g);
        for (int i = 0; i < 5; i++)
        {
            int id = i;
            GuiButton("LegacyWeapon" + i, game.weaponButtons.transform, () => AmmoChooseLegacy.Instance.SwitchToWeapon(id));
            GuiButton("WeaponSlot" + i, game.weaponChooseScreen.transform,
                () => RE2WeaponSystem.RE2WeaponManager.instance.SwitchWeapon(id), game.OnPlayBackButtonClick);
        }
        game.weaponButtons.SetActive(false);
        game.weaponChooseScreen.SetActive(false);
        game.blackScreen = GuiStretch(GuiNode("BlackScreen", g, typeof(Image))).GetComponent<Image>();
        game.blackScreen.color = Color.black;
        game.comingSoonScreen = GuiStretch(GuiNode("ComingSoonScreen", g, typeof(Image))).GetComponent<Image>();
        game.endGameWidget = GuiNode("LosePanel", g, typeof(Image), typeof(EndGameWidget)).GetComponent<EndGameWidget>();
        GuiText("LoseText", game.endGameWidget.transform, "You are dead");
        game.winGameWidget = GuiNode("WinPanel", g, typeof(Image), typeof(EndGameWidget)).GetComponent<EndGameWidget>();
        GuiText("WinText", game.winGameWidget.transform, "Level complete");
        GuiButton("NextLevelButton", game.winGameWidget.transform, game.OnNexLevelButtonClick);
        game.endGameWidget.gameObject.SetActive(false);
        game.winGameWidget.gameObject.SetActive(false);
        GuiNode("GameMenu", g, typeof(NGameMenu));
        GuiArena(g);

        GUILoading loading = GuiNode("Loading", r, typeof(GUILoading)).GetComponent<GUILoading>();
        GuiText("LoadingText", loading.transform, "Loading...");

        GUISettings settings = GuiNode("Settings", r, typeof(GUISettings)).GetComponent<GUISettings>();
        settings.mouseSence = GuiNode("MouseSensitivity", settings.transform, typeof(Image), typeof(Slider));
        settings.touchSence = GuiNode("TouchSensitivity", settings.transform, typeof(Image), typeof(Slider));
        GuiButton("BackButton", settings.transform, settings.OnBackButtonClick);

        GUICutscene cutscene = GuiNode("Cutscene", r, typeof(GUICutscene)).GetComponent<GUICutscene>();
        cutscene.skipButton = GuiButton("SkipButton", cutscene.transform, cutscene.SkipCutscene);

        ctrl.menu = menu;
        ctrl.game = game;
        ctrl.loading = loading;
        ctrl.settings = settings;
        ctrl.cutscene = cutscene;
        GuiAnimator(r, ctrl);
        return root;
    }

    /// The arena HUD: it removes itself where no ArenaController is; its first child shows in play only.
    static void GuiArena(Transform g)
    {
        ArenaUI arena = GuiNode("ArenaUI", g, typeof(ArenaUI)).GetComponent<ArenaUI>();
        Transform a = GuiNode("ArenaHud", arena.transform).transform;
        arena.currentWave = GuiText("Wave", a, "");
        arena.timeForNextWave = GuiScaled(GuiText("NextWaveTimer", a, ""));
        arena.overAllTimer = GuiText("Timer", a, "");
        arena.kills = GuiText("Kills", a, "");
        arena.enemies = GuiText("EnemiesLeft", a, "");
        arena.waveSplashText = GuiScaled(GuiText("WaveSplash", a, ""));
        arena.waveSplash = arena.waveSplashText.gameObject;
    }

    /// The animator switcher over GUICTRL's screens: it idles until LoadGame or LoadMenu is set (or a state is played).
    static void GuiAnimator(Transform r, GUICTRL ctrl)
    {
        GameObject go = GuiNode("ScreenAnimator", r, typeof(Animator), typeof(AnUIBase));
        AnUIBase screens = go.GetComponent<AnUIBase>();
        screens.GameScreen = ctrl.game.gameObject;
        screens.MenuScreen = ctrl.menu.gameObject;
        screens.SettingsScreen = ctrl.settings.gameObject;
        screens.LoadingScreen = ctrl.loading.gameObject;
        go.GetComponent<Animator>().AddState("Idle", 1f)
            .AddState("Menu", 1f, ScriptableObject.CreateInstance<AnUIMenu>())
            .AddState("Game", 1f, ScriptableObject.CreateInstance<AnUIGame>())
            .AddState("Settings", 1f, ScriptableObject.CreateInstance<AnUISettings>())
            .AddState("Loading", 1f, ScriptableObject.CreateInstance<AnUILoading>())
            .AddTransition(null, "Game", new AnimatorCondition("LoadGame", AnimatorConditionMode.If))
            .AddTransition(null, "Menu", new AnimatorCondition("LoadMenu", AnimatorConditionMode.If));
    }

    static GameObject GuiNode(string name, Transform parent, params Type[] components)
    {
        Type[] all = new Type[components.Length + 1];
        all[0] = typeof(RectTransform);
        components.CopyTo(all, 1);
        return Node(name, parent, all);
    }

    static GameObject GuiStretch(GameObject go)
    {
        RectTransform rt = (RectTransform)go.transform;
        rt.anchorMin = Vector2.zero;
        rt.anchorMax = Vector2.one;
        rt.sizeDelta = Vector2.zero;
        return go;
    }

    static GameObject GuiButton(string name, Transform parent, params UnityAction[] onClick)
    {
        GameObject go = GuiNode(name, parent, typeof(Image), typeof(Button));
        foreach (UnityAction call in onClick)
            go.GetComponent<Button>().onClick.AddPersistentListener(call);
        return go;
    }

    static Text GuiText(string name, Transform parent, string text)
    {
        Text t = GuiNode(name, parent, typeof(Text)).GetComponent<Text>();
        t.text = text;
        return t;
    }

    static Text GuiScaled(Text t)
    {
        Scaler s = t.gameObject.AddComponent<Scaler>();
        s.minScale = 1f;
        s.maxScale = 1.5f;
        return t;
    }
}
