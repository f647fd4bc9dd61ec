// Screens and menu, driven through the example's menu scene.
using System.Linq;
using RE2WeaponSystem;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The menu flows are driven by clicks and key presses sent through Program.Run and checked through
/// screen states, active objects and the loaded scene name. Menu and Press are also used by other
/// test classes.
/// </summary>
public class MenuTests
{
    /// <summary>
    /// Registers the scenes, loads the menu and steps two frames so its objects have started before
    /// any click is sent.
    /// </summary>
    internal static void Menu()
    {
        Scenes.Register();
        Host.LoadScene(Scenes.Menu);
        Host.Step(2);
    }

    /// <summary>
    /// Sends a down event and then an up event with no frame stepped between them.
    /// </summary>
    internal static void Press(string key)
    {
        Program.Run("key " + key + " down");
        Program.Run("key " + key + " up");
    }

    /// <summary>
    /// Finds the garage state whose UI root has the given name and returns that root. First throws
    /// if no state matches.
    /// </summary>
    static GameObject GarageScreen(string name) { return Object.FindObjectOfType<RE2GarageCameraManager>().states.First(s => s.uiObjects.name == name).uiObjects; }

    [Fact]
    public void MenuSettingsAndPlayLeadThroughTheCutsceneToTheLevelHud()
    {
        Menu();
        GUICTRL gui = GUICTRL.Instance;
        Assert.Equal(GUICTRL.GUIStates.Menu, gui.State);
        Assert.True(gui.menu.playButton.activeInHierarchy);
        Assert.False(gui.game.gameObject.activeSelf);

        // Opening settings hides the play button but keeps the logo. It shows the mouse
        // sensitivity control while the touch one stays inactive.
        Program.Run("click SettingsButton");
        Assert.Equal(GUICTRL.GUIStates.Settings, gui.State);
        Assert.True(gui.settings.mouseSence.activeInHierarchy);
        Assert.False(gui.settings.touchSence.activeSelf);
        Assert.True(gui.menu.logo.activeInHierarchy);
        Assert.False(gui.menu.playButton.activeInHierarchy);
        Program.Run("click BackButton");
        Assert.Equal(GUICTRL.GUIStates.Menu, gui.State);
        Assert.True(gui.menu.playButton.activeInHierarchy);

        Program.Run("click PlayButton");
        // Play is checked right after the click: the menu's play clip was played and the cutscene
        // scene is already loaded.
        Assert.Contains(gui.menu.play, AudioSource.Played);
        Assert.Equal(Scenes.Cutscene, Application.loadedLevelName);
        Host.Step(2);
        // GUICTRL.Instance is read again after each load instead of reusing the gui captured
        // earlier, so the check does not depend on that object surviving the scene change.
        Assert.Equal(GUICTRL.GUIStates.Cutscene, GUICTRL.Instance.State);
        Program.Run("click SkipButton");
        Assert.Equal(Scenes.Level, Application.loadedLevelName);
        Host.Step(2);
        Assert.Equal(GUICTRL.GUIStates.Game, GUICTRL.Instance.State);
        Assert.Equal(GUIGame.GameStates.Normal, GUICTRL.Instance.game.State);
        Assert.True(GUICTRL.Instance.game.weaponChooseButton.activeInHierarchy);
        Assert.False(GUICTRL.Instance.menu.gameObject.activeSelf);
    }

    [Fact]
    public void EscapeLeavesSettingsWithoutQuittingAndPlayIsIgnoredThere()
    {
        Menu();
        Program.Run("click SettingsButton");
        // OnPlayButtonClick is called directly while settings is showing. A frame later the menu
        // scene is still loaded, so play is ignored in that state.
        GUICTRL.Instance.menu.OnPlayButtonClick();
        Host.Step();
        Assert.Equal(Scenes.Menu, Application.loadedLevelName);
        // The first Escape only returns from settings to the menu, with no quit request. A second
        // Escape from the menu requests quit.
        Press("Escape");
        Assert.Equal(GUICTRL.GUIStates.Menu, GUICTRL.Instance.State);
        Assert.True(GUICTRL.Instance.menu.playButton.activeInHierarchy);
        Assert.False(Host.QuitRequested);
        Press("Escape");
        Assert.True(Host.QuitRequested);
    }

    [Fact]
    public void SettingsFromTheGameKeepItsPauseButtonsAndBackOrEscapeReturnToPlay()
    {
        // Starts from a running level, uses Escape to pause, then opens settings from the pause
        // screen.
        GUIGame game = GameScreenTests.Level();
        GUISettings settings = GUICTRL.Instance.settings;
        Press("Escape");
        Program.Run("click GameSettingsButton");
        Assert.Equal(GUICTRL.GUIStates.Settings, GUICTRL.Instance.State);
        Assert.True(settings.gameObject.activeSelf);
        // Opened from the game, settings keeps the game screen active with its menu and restart
        // buttons, while its own settings button and the menu stay hidden.
        Assert.True(game.gameObject.activeSelf && game.menuButton.activeSelf && game.restartButton.activeSelf);
        Assert.False(game.settingsButton.activeSelf || GUICTRL.Instance.menu.gameObject.activeSelf);
        // Back resumes play: the game state is Normal, time scale is 1 and settings is hidden.
        Program.Run("click BackButton");
        Assert.Equal(GUIGame.GameStates.Normal, game.State);
        Assert.Equal(1f, Time.timeScale);
        Assert.False(settings.gameObject.activeSelf);

        Press("Escape");
        Program.Run("click GameSettingsButton");
        // Escape inside settings opened from the game acts like Back: it returns to Normal play
        // without requesting quit.
        Press("Escape");
        Assert.Equal(GUICTRL.GUIStates.Game, GUICTRL.Instance.State);
        Assert.Equal(GUIGame.GameStates.Normal, game.State);
        Assert.False(settings.gameObject.activeSelf);
        Assert.False(Host.QuitRequested);
    }

    [Fact]
    public void AnimatorStatesLeaveOnlyTheirScreenAndClearTheirFlag()
    {
        Menu();
        Animator anim = AnUIBase.Instance.GetComponent<Animator>();
        GameObject[] screens = { AnUIBase.Instance.MenuScreen, AnUIBase.Instance.GameScreen, AnUIBase.Instance.SettingsScreen, AnUIBase.Instance.LoadingScreen };
        // Asserts that each of the four screens is active exactly when it is the one passed in.
        System.Action<GameObject> only = shown => Assert.All(screens, s => Assert.Equal(s == shown, s.activeSelf));

        // The LoadGame flag needs two frames to reach the game state, and that state clears the
        // flag again.
        anim.SetBool(AnUIBase.LoadGameParam, true);
        Host.Step(2);
        only(AnUIBase.Instance.GameScreen);
        Assert.False(anim.GetBool("LoadGame"));
        // Animator.Play jumps straight to the named state, so one frame is enough to see its
        // screen.
        anim.Play("Settings");
        Host.Step();
        only(AnUIBase.Instance.SettingsScreen);
        anim.Play("Loading");
        Host.Step();
        only(AnUIBase.Instance.LoadingScreen);
        // From Loading, LoadMenu shows the menu after one frame and is cleared once the menu state
        // is reached.
        anim.SetBool(AnUIBase.LoadMenuParam, true);
        Host.Step();
        only(AnUIBase.Instance.MenuScreen);
        Assert.False(anim.GetBool("LoadMenu"));
    }

    [Fact]
    public void GarageShowsOneScreenAndTheAgentCarriesTheCameraThere()
    {
        Menu();
        RE2GarageCameraManager views = Object.FindObjectOfType<RE2GarageCameraManager>();
        Camera cam = views.controller.mainCamera;
        GameObject tv = Object.FindObjectOfType<RETVActivator>().obj;
        // The garage has five states, and at start only the first one's UI is shown while the TV
        // object is off.
        Assert.Equal(new[] { true, false, false, false, false }, views.states.Select(s => s.uiObjects.activeSelf));
        Assert.False(tv.activeSelf);

        Program.Run("click ArenaButton");
        Assert.Equal(new[] { false, false, true, false, false }, views.states.Select(s => s.uiObjects.activeSelf));
        // Eight seconds let the agent and the camera reach the arena state's camera: within 0.2 in
        // position, within 1 degree in rotation, with a field of view of 30.
        Host.RunSeconds(8f);
        Vector3 view = views.states[2].cam.transform.position;
        Assert.True(Vector3.Distance(views.agent.transform.position, view) < 0.2f);
        Assert.True(Vector3.Distance(cam.transform.position, view) < 0.2f);
        Assert.True(Quaternion.Angle(cam.transform.rotation, views.states[2].cam.transform.rotation) < 1f);
        Assert.Equal(30f, cam.fieldOfView, 3);

        Program.Run("click ArenaBackButton");
        Program.Run("click CampaignButton");
        // Choosing the campaign turns the TV object on. After eight seconds the camera is at state
        // 1's view with a field of view above 30.5.
        Assert.True(tv.activeSelf);
        Host.RunSeconds(8f);
        Assert.True(Vector3.Distance(cam.transform.position, views.states[1].cam.transform.position) < 0.2f);
        Assert.True(cam.fieldOfView > 30.5f);

        // With this flag set, a fresh menu load opens directly on state 1 and the campaign screen,
        // and the flag is cleared once used.
        RE2LevelManager.Instance.loadCampaingScreenAfterMenuLoaded = true;
        Host.LoadScene(Scenes.Menu);
        Host.Step(2);
        // The comparison uses states[1] from the manager found after the reload, since the earlier
        // views object belonged to the previous load.
        Assert.Same(Object.FindObjectOfType<RE2GarageCameraManager>().states[1], RE2GarageCameraManager.Instance.currentState);
        Assert.True(GarageScreen("CampaignScreen").activeSelf);
        Assert.False(RE2LevelManager.Instance.loadCampaingScreenAfterMenuLoaded);
    }

    [Fact]
    public void CampaignPickerOffersPlayLockedOrComingSoonAndPlayLoadsTheCutscene()
    {
        Menu();
        Program.Run("click CampaignButton");
        RE2TVCampaing tv = Object.FindObjectOfType<RE2TVCampaing>();
        Text note = tv.comingSoon.GetComponentInChildren<Text>(true);
        // The picker builds one button per campaign level, labelled in order.
        Assert.Equal(new[] { "Episode 1: Bridge", "Episode 2: Forest", "Episode 3: City" },
            tv.GetComponentsInChildren<Button>().Select(b => b.GetComponentInChildren<Text>().text));
        Assert.True(tv.playButton.activeSelf);

        // Level index 2 shows its image but no play button. The coming-soon note is shown in its
        // place.
        Program.Run("click LevelButton(Clone) 2");
        Assert.Equal(RE2LevelManager.Instance.campaingLevels[2].image, tv.levelImage.sprite);
        Assert.False(tv.playButton.activeSelf);
        Assert.True(tv.comingSoon.activeSelf);
        Assert.Equal("Coming soon\n11.20.2015", note.text);

        // With unlockedLevel 0, level 1 is locked and shows the locked text. With unlockedLevel 1,
        // the same level offers play and hides the note.
        RE2LevelManager.Instance.unlockedLevel = 0;
        Program.Run("click LevelButton(Clone) 1");
        Assert.False(tv.playButton.activeSelf);
        Assert.Equal("Locked: finish the previous level first", note.text);
        RE2LevelManager.Instance.unlockedLevel = 1;
        Program.Run("click LevelButton(Clone) 1");
        Assert.True(tv.playButton.activeSelf);
        Assert.False(tv.comingSoon.activeSelf);

        // A level without a cutscene loads its own scene.
        Program.Run("click CampaignPlayButton");
        Host.Step(2);
        Assert.Equal(Scenes.Level2, Application.loadedLevelName);
        Assert.Equal(GUICTRL.GUIStates.Game, GUICTRL.Instance.State);
        Menu();
        Program.Run("click CampaignButton");
        // Starting level 0 with a saved game pending loads the cutscene and clears the
        // pending-load flag.
        RE2SaveManager.Instance.hasGameToLoad = true;
        Program.Run("click LevelButton(Clone) 0");
        Program.Run("click CampaignPlayButton");
        Assert.Equal(Scenes.Cutscene, Application.loadedLevelName);
        Assert.False(RE2SaveManager.Instance.hasGameToLoad);
    }

    [Fact]
    public void ArenaPickerEnlargesTheChosenLevelAndPlayLoadsIt()
    {
        Menu();
        Program.Run("click ArenaButton");
        RE2TVArena picker = Object.FindObjectOfType<RE2TVArena>();
        Button[] buttons = picker.GetComponentsInChildren<Button>();
        // The arena picker holds a single button whose label and sprite come from the first arena
        // level.
        Assert.Single(buttons);
        Assert.Equal("Arena 1: Parking", buttons[0].GetComponentInChildren<Text>().text);
        Assert.Equal(RE2LevelManager.Instance.arenaLevels[0].image, buttons[0].image.sprite);
        Program.Run("click ArenaLevelButton(Clone)");
        // Clicking a level enlarges its button to a scale of 1.25.
        Assert.Equal(1.25f, buttons[0].transform.localScale.x);
        Program.Run("click ArenaPlayButton");
        Assert.Equal(Scenes.Arena, Application.loadedLevelName);
    }

    [Fact]
    public void ProgressPanelShowsLevelExpMoneyCountsAndElements()
    {
        Menu();
        // Level 1 is shown as "Level 2", so the panel displays Level + 1. An EXP of 150 against
        // the 300 threshold gives a slider value of 0.5.
        RE2GameManager.Level = 1;
        RE2GameManager.Money = 250;
        RE2GameManager.KillsTotal = 7;
        RE2GameManager.DeathsTotal = 2;
        RE2GameManager.Instance.EXP = 150;
        // HandleElement(2) is expected to tick the third row, Radio. The first row, Map, is
        // already ticked and Car keys stays off.
        RE2GameManager.Instance.HandleElement(2);
        Program.Run("click ProgressButton");
        Host.Step();
        RE2UIProgressPanel panel = Object.FindObjectOfType<RE2UIProgressPanel>();
        Assert.Equal("Level 2", panel.levelText.text);
        Assert.Equal("150/300", panel.expText.text);
        Assert.Equal(0.5f, panel.expSlider.value, 3);
        Assert.Equal("Money: 250", panel.moneyText.text);
        Assert.Equal("Kills: 7", panel.killsText.text);
        Assert.Equal("Deaths: 2", panel.deathsText.text);
        RE2UIElement[] rows = panel.elementPivot.GetComponentsInChildren<RE2UIElement>();
        Assert.Equal(new[] { "Map", "Car keys", "Radio" }, rows.Select(r => r.text.text));
        Assert.Equal(new[] { true, false, true }, rows.Select(r => r.toggler.isOn));
        Assert.Equal(RE2GameManager.Instance.Elements[1].icon, rows[1].img.sprite);
    }

    [Fact]
    public void ShopBuysWhenLevelAndMoneyAllowEquipsAndTheLoadoutLoadsBack()
    {
        Menu();
        // Playing the level once first leaves a saved loadout for the shop to show.
        Host.LoadScene(Scenes.Level);   // a level played leaves its loadout saved
        Host.Step(2);
        Host.LoadScene(Scenes.Menu);
        Host.Step(2);
        RE2GameManager.Money = 2000;
        Program.Run("click ShopButton");
        RE2WeaponChooser chooser = Object.FindObjectOfType<RE2WeaponChooser>();
        RE2WeaponSystem.RE2WeaponSystem system = RE2WeaponSystem.RE2WeaponSystem.Instance;
        // The shop's slot icons follow the weapon system's selected weapons, in order.
        Assert.Equal(system.selectedWeapons.Select(w => w.weaponSettings.icon), chooser.slots.slotGraphics.Select(s => s.WeaponIcon));

        Program.Run("click ShopSlot4");
        Assert.Equal("rpg", chooser.details.nameText.text);
        Program.Run("click DetailsBackButton");
        // The grid for slot 4 lists rpg and minigun, not counting the grid's back button.
        Assert.Equal(new[] { "rpg", "minigun" }, chooser.grid.GetComponentsInChildren<Button>().Where(b => b != chooser.grid.backButton).Select(b => b.name));
        Program.Run("click minigun");
        Assert.Equal("1500", chooser.details.priceText.text);
        Assert.False(chooser.details.buyButton.gameObject.activeSelf);   // level 1 of 3 needed
        Assert.False(chooser.details.equipButton.gameObject.activeSelf);

        // The details are reopened after the level change so that the buy button reflects it.
        // Buying leaves 2000 - 1500 = 500.
        RE2GameManager.Level = 2;
        Program.Run("click DetailsBackButton");
        Program.Run("click minigun");
        Program.Run("click BuyButton");
        Assert.Equal(500f, RE2GameManager.Money);
        Assert.False(chooser.details.buyButton.gameObject.activeSelf);
        // Equipping puts the minigun in slot 4 and returns to the slots view with its icon.
        Program.Run("click EquipButton");
        RE2Weapon minigun = Scenes.Weapons.Find(w => w.weaponSettings.name == "minigun");
        Assert.Same(minigun, system.selectedWeapons[4]);
        Assert.True(chooser.slots.gameObject.activeSelf);
        Assert.Equal(minigun.weaponSettings.icon, chooser.slots.slotGraphics[4].WeaponIcon);

        // The saved loadout comes back in a new weapon system.
        Object.Destroy(system.gameObject);
        Host.Step();
        Host.LoadScene(Scenes.Menu);
        Host.Step(2);
        Assert.Same(minigun, RE2WeaponSystem.RE2WeaponSystem.Instance.selectedWeapons[4]);
        Assert.True(Scenes.Dummies.Find(d => d.weaponPrefab == minigun).bought);

        // Play from the menu starts with the new loadout, not the saved one.
        Program.Run("click PlayButton");
        Host.Step(2);
        Program.Run("click SkipButton");
        Host.Step(2);
        // In the level reached through Play and Skip, choosing slot 4 brings out a minigun clone.
        Program.Run("click WeaponChooseButton");
        Program.Run("click WeaponSlot4");
        Assert.Equal("minigun(Clone)", RE2WeaponManager.instance.currentWeapon.name);
    }

    [Fact]
    public void ShopOffersNoBuyWithoutMoneyAndNoEquipForAnEquippedWeapon()
    {
        Menu();
        RE2GameManager.Money = 299;
        Program.Run("click ShopButton");
        RE2WeaponChooser chooser = Object.FindObjectOfType<RE2WeaponChooser>();
        // Slot 3 holds the grenade. As it is already equipped, no equip button is offered.
        Program.Run("click ShopSlot3");
        Assert.Equal("grenade", chooser.details.nameText.text);
        Assert.False(chooser.details.equipButton.gameObject.activeSelf);
        Program.Run("click DetailsBackButton");
        Assert.Equal(new[] { "benelli", "grenade", "ak" }, chooser.grid.GetComponentsInChildren<Button>().Where(b => b != chooser.grid.backButton).Select(b => b.name));
        // At 299 the ak has no buy button. At 300 it does, and buying it leaves 0, so its price is
        // exactly 300 and equip becomes available.
        Program.Run("click ak");
        Assert.False(chooser.details.buyButton.gameObject.activeSelf);
        RE2GameManager.Money = 300;
        Program.Run("click DetailsBackButton");
        Program.Run("click ak");
        Program.Run("click BuyButton");
        Assert.Equal(0f, RE2GameManager.Money);
        Assert.True(chooser.details.equipButton.gameObject.activeSelf);
        Program.Run("click DetailsBackButton");
        Program.Run("click GridBackButton");
        Program.Run("click ShopSlot0");
        Program.Run("click DetailsBackButton");
        // The grid for slot 0 lists browning and machete.
        Assert.Equal(new[] { "browning", "machete" }, chooser.grid.GetComponentsInChildren<Button>().Where(b => b != chooser.grid.backButton).Select(b => b.name));
    }
}
