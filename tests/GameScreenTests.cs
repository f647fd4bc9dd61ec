// Pause and end; restart, menu and next level, driven through the example's level scene.
using System.Linq;
using RE2WeaponSystem;
using UnityEngine;
using Xunit;

public class GameScreenTests
{
    /// <summary>
    /// Loads the level, steps two frames and returns the game screen controller that the tests
    /// drive.
    /// </summary>
    internal static GUIGame Level()
    {
        Scenes.Register();
        Host.LoadScene(Scenes.Level);
        Host.Step(2);
        return GUICTRL.Instance.game;
    }

    /// <summary>
    /// Uses the same key press helper as the menu tests.
    /// </summary>
    static void Press(string key) { MenuTests.Press(key); }

    /// The survival win as the level's spawner gives it (the level switches survival on): nothing left to spawn and the
    /// player within its radius.
    static void Win()
    {
        Spawn spawn = Object.FindObjectOfType<Spawn>();
        spawn.radius = 100;
        spawn.zombieLeft = 0;
        // Two frames give the win check a chance to see the changed spawner fields.
        Host.Step(2);
    }

    [Fact]
    public void PauseStopsTimeResumeRestartsItAndWeaponChangeRunsAtATenth()
    {
        Application.isMobilePlatform = true;   // the on-screen pause button shows on touch screens
        GUIGame game;
        // The platform flag is reset as soon as the level has loaded, even if loading throws.
        try { game = Level(); } finally { Application.isMobilePlatform = false; }
        Program.Run("click PauseButton");
        Assert.Equal(GUIGame.GameStates.Pause, game.State);
        Assert.Equal(0f, Time.timeScale);
        // Pause shows the play-back, restart, menu and settings buttons, and hides pause, the
        // controls and every object in game.normal.
        Assert.True(game.playBackButton.activeSelf && game.restartButton.activeSelf && game.menuButton.activeSelf && game.settingsButton.activeSelf);
        Assert.False(game.pauseButton.activeSelf || game.controlButtons.activeSelf);
        Assert.All(game.normal, g => Assert.False(g.activeSelf));
        Program.Run("click ResumeButton");
        Assert.Equal(GUIGame.GameStates.Normal, game.State);
        Assert.Equal(1f, Time.timeScale);
        Assert.False(game.playBackButton.activeSelf);
        Assert.All(game.normal, g => Assert.True(g.activeSelf));

        // Escape toggles pause both ways. Losing focus pauses, and regaining focus leaves the
        // pause in place until Resume is clicked.
        Press("Escape");
        Assert.Equal(GUIGame.GameStates.Pause, game.State);
        Press("Escape");
        Assert.Equal(GUIGame.GameStates.Normal, game.State);
        Program.Run("focus off");
        Assert.Equal(GUIGame.GameStates.Pause, game.State);
        Program.Run("focus on");
        Assert.Equal(GUIGame.GameStates.Pause, game.State);
        Program.Run("click ResumeButton");
        // After a banner click, play stays Normal for one frame and then pauses within 0.1 s with
        // time stopped.
        AMEvents.Ad.Banner.RaiseClick();
        Host.Step();
        Assert.Equal(GUIGame.GameStates.Normal, game.State);
        Host.RunSeconds(0.1f);
        Assert.Equal(GUIGame.GameStates.Pause, game.State);
        Assert.Equal(0f, Time.timeScale);
        Program.Run("click ResumeButton");

        // Weapon choice slows time to a tenth instead of stopping it. Picking slot 2 returns to
        // Normal at full speed with weapon id 2 current.
        Program.Run("click WeaponChooseButton");
        Assert.Equal(GUIGame.GameStates.WeaponChange, game.State);
        Assert.Equal(0.1f, Time.timeScale, 4);
        Assert.True(game.weaponChooseScreen.activeSelf);
        Assert.False(game.weaponChooseButton.activeSelf);
        Program.Run("click WeaponSlot2");
        Assert.Equal(GUIGame.GameStates.Normal, game.State);
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal(2, RE2WeaponManager.instance.currentWeaponId);
    }

    [Fact]
    public void APendingAdPauseGoesWithAClickAndAStoppedClockOrAnImpressionPauses()
    {
        GUIGame game = Level();
        // An interstitial impression, followed by two Escape presses, leaves play Normal at full
        // speed 0.3 s later.
        AMEvents.Ad.Interstitial.RaiseImpression();
        Press("Escape");
        Press("Escape");
        Host.RunSeconds(0.3f);
        Assert.Equal(GUIGame.GameStates.Normal, game.State);
        Assert.Equal(1f, Time.timeScale);

        // The HUD hidden behind settings and shown again still pauses on an ad, once.
        Press("Escape");
        // Opening settings and going back hides and re-shows the HUD. An impression after that
        // still pauses, and one Escape then resumes for good.
        Program.Run("click GameSettingsButton");
        Program.Run("click BackButton");
        AMEvents.Ad.Interstitial.RaiseImpression();
        Host.RunSeconds(0.2f);
        Assert.Equal(GUIGame.GameStates.Pause, game.State);
        Press("Escape");
        Host.RunSeconds(0.3f);
        Assert.Equal(GUIGame.GameStates.Normal, game.State);

        // When the clock is stopped from outside, the game screen enters Pause on the next frame.
        Time.timeScale = 0f;
        Host.Step();
        Assert.Equal(GUIGame.GameStates.Pause, game.State);
    }

    [Fact]
    public void GameEndShowsTheLoseOrWinPanelAfterASecondAndMutesEnemies()
    {
        GUIGame game = Level();
        // An enemy 15 units away is not muted while play is still going.
        RE2EnemyBase enemy = Object.Instantiate(Scenes.EnemyPrefab, new Vector3(0, 0, 15), Quaternion.identity).GetComponent<RE2EnemyBase>();
        Host.Step();
        Assert.False(enemy.muted);
        // A fall ends the game within one frame. It mutes the enemy, shows restart and menu, and
        // hides weapon choice.
        PlayerHealth.Instance.Fall();
        Host.Step();
        Assert.Equal(GUIGame.GameStates.GameEnd, game.State);
        Assert.True(enemy.muted);
        Assert.True(game.restartButton.activeSelf && game.menuButton.activeSelf);
        Assert.False(game.weaponChooseButton.activeSelf);
        // The lose panel waits a second: it is hidden at 0.9 s and shown at 1.0 s, and Escape in
        // between does not leave GameEnd.
        Host.RunSeconds(0.9f);
        Assert.False(game.endGameWidget.gameObject.activeSelf);
        Press("Escape");
        Assert.Equal(GUIGame.GameStates.GameEnd, game.State);
        Host.RunSeconds(0.1f);
        Assert.True(game.endGameWidget.gameObject.activeSelf);
        Assert.False(game.winGameWidget.gameObject.activeSelf);

        game = Level();
        // The log count is taken before the win, so only lines logged afterwards are counted.
        int logged = Host.Log.Count;
        Win();
        Assert.Equal(GUIGame.GameStates.GameEnd, game.State);
        Host.RunSeconds(1.1f);
        Assert.Single(Host.Log.Skip(logged));   // the win is given once, not every physics step
        Assert.True(game.winGameWidget.gameObject.activeSelf);
        Assert.False(game.endGameWidget.gameObject.activeSelf);
    }

    [Fact]
    public void RestartReloadsTheLevelWithItsSavedWeaponAndMenuLoadsTheMenu()
    {
        // Choosing slot 2 saves the weapon, and the restart is expected to bring back that
        // benelli.
        GUIGame game = Level();
        Program.Run("click WeaponChooseButton");
        Program.Run("click WeaponSlot2");
        PlayerHealth before = PlayerHealth.Instance;
        Press("Escape");
        // Restart switches scene at once. Three frames later there is a new player instance, in
        // Normal state at full speed.
        Program.Run("click RestartButton");
        Assert.Equal(Scenes.Level, Application.loadedLevelName);
        Host.Step(3);
        Assert.NotSame(before, PlayerHealth.Instance);
        Assert.Equal(GUIGame.GameStates.Normal, GUICTRL.Instance.game.State);
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal("benelli(Clone)", RE2WeaponManager.instance.currentWeapon.name);
        Host.RunSeconds(0.2f);
        // 0.2 s after the reload, the ad events counter has recorded exactly one new scene.
        Assert.Equal(1, AMEvents.AMEvents.Instance.NewScenes);

        Press("Escape");
        // Menu loads the menu scene with time scale back at 1, and two frames later the GUI is in
        // its Menu state.
        Program.Run("click MenuButton");
        Assert.Equal(Scenes.Menu, Application.loadedLevelName);
        Assert.Equal(1f, Time.timeScale);
        Host.Step(2);
        Assert.Equal(GUICTRL.GUIStates.Menu, GUICTRL.Instance.State);
    }

    [Fact]
    public void WinUnlocksTheNextLevelDropsTheSaveAndNextLevelOpensTheCampaignScreen()
    {
        GUIGame game = Level();
        // The unlock is set back to level 0, so the win's raise to 1 can be seen.
        RE2LevelManager.Instance.unlockedLevel = 0;
        Program.Run("click WeaponChooseButton");
        Program.Run("click WeaponSlot2");
        // Choosing a weapon leaves a saved game to load, and the win drops it.
        Assert.True(RE2SaveManager.Instance.hasGameToLoad);
        Win();
        Assert.Equal(1, RE2LevelManager.Instance.unlockedLevel);
        Assert.False(RE2SaveManager.Instance.hasGameToLoad);
        Host.RunSeconds(1.1f);
        Program.Run("click RestartButton");
        Host.Step(3);
        // With the save dropped, the restart gives the browning instead of the chosen benelli.
        Assert.Equal("browning(Clone)", RE2WeaponManager.instance.currentWeapon.name);

        Win();
        Host.RunSeconds(1.1f);
        // Next level opens the menu with the garage camera on its second state, and only that
        // state's UI shown. Level button 1 then shows the campaign play button.
        Program.Run("click NextLevelButton");
        Assert.Equal(Scenes.Menu, Application.loadedLevelName);
        Host.Step(2);
        RE2GarageCameraManager views = Object.FindObjectOfType<RE2GarageCameraManager>();
        Assert.Same(views.states[1], views.currentState);
        Assert.True(views.states[1].uiObjects.activeSelf && !views.states[0].uiObjects.activeSelf);
        Program.Run("click LevelButton(Clone) 1");
        Assert.True(Object.FindObjectOfType<RE2TVCampaing>().playButton.activeSelf);
    }

    [Fact]
    public void RestartLevelReloadsTheLevelItIsSetFor()
    {
        Level();
        // One RestartLevel reloads the current scene. The other has current off and level number
        // 0, which loads the menu.
        RestartLevel current = Scenes.Node("Restart", null, typeof(RestartLevel)).GetComponent<RestartLevel>();
        RestartLevel menu = Scenes.Node("RestartMenu", null, typeof(RestartLevel)).GetComponent<RestartLevel>();
        menu.current = false;
        menu.LevelNumber = 0;
        Scenes.Wake(current.gameObject, menu.gameObject);
        PlayerHealth before = PlayerHealth.Instance;
        current.Restart();
        Host.Step(3);
        Assert.Equal(Scenes.Level, Application.loadedLevelName);
        Assert.NotSame(before, PlayerHealth.Instance);
        menu.Restart();
        Host.Step();
        Assert.Equal(Scenes.Menu, Application.loadedLevelName);
    }
}
