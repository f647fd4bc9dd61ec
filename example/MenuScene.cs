// The menu scene (build index 0) and the managers every scene holds.
// Menu: the garage (main camera moved by RE2GarageController's agent between five views) and a canvas of
// five screens, one per view: main (CampaignButton, ArenaButton, ProgressButton, ShopButton), campaign TV
// picker, arena picker, progress panel, weapon chooser and shop. Each screen's back button returns to main.
using System.Collections.Generic;
using RE2WeaponSystem;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Slot = RE2WeaponSystem.RE2Weapon.RE2WeaponWeaponSettings.RE2WeaponSlot;
using GarageState = RE2GarageCameraManager.RE2GarageState;
using LevelInfo = RE2LevelManager.RE2Level;

public static partial class Scenes
{
    /// <summary>
    /// Kept in statics so the two effect prefabs are built on the first Managers call that makes an
    /// ExplosionManager, and reused by every later one.
    /// </summary>
    static GameObject explosionPrefab, flamePrefab;

    /// The managers a scene holds, each made unless a kept one (DontDestroyOnLoad) is already there; settings
    /// wake first, since the sound manager reads them as it wakes.
    public static void Managers()
    {
        // Collects only the managers made by this call, so they can be switched on together at the
        // end, after their fields are set.
        List<GameObject> roots = new List<GameObject>();
        GlobalSettings settings = Manager<GlobalSettings>(roots);
        // Manager returns null when an instance already exists, so each of these blocks configures
        // only a freshly made manager and a kept one keeps its state.
        if (settings)
        {
            // No settings object means a fresh start (the engine process begins with this static false).
            GlobalSettings.Inited = false;
            GlobalSettingsInfo info = Host.MakeAsset(ScriptableObject.CreateInstance<GlobalSettingsInfo>());
            info.name = "GlobalSettingsInfo";
            info.WeaponChoosedArrayId = new[] { 0, 0, 0 };
            info.XSensitivity = info.YSensitivity = 2f;
            info.SoundVolume = 1f;
            info.MusicVolume = 0.5f;
            // The manager is still an inactive root here, so this field is in place before its
            // wake code runs at the final Wake.
            settings.glSettings = info;
        }
        SoundManager sound = Manager<SoundManager>(roots);
        if (sound)
        {
            // SoundPlayer puts every AudioSource on the sound manager's own object; steps gets
            // clips Step0 to Step3 at volume 0.6, playerDamage gets PlayerDamage0 to PlayerDamage2
            // at 1.
            sound.flame = Sound("Flame", 3f);
            sound.steps = SoundPlayer(sound, 0.6f, Sounds("Step", 4));
            sound.playerDamage = SoundPlayer(sound, 1f, Sounds("PlayerDamage", 3));
        }
        MusicManager music = Manager<MusicManager>(roots);
        if (music)
            music.music = Sound("Music", 60f);
        RE2GameManager game = Manager<RE2GameManager>(roots);
        if (game)
        {
            RE2ExperienceBalanceSheet sheet = Host.MakeAsset(ScriptableObject.CreateInstance<RE2ExperienceBalanceSheet>());
            sheet.name = "ExperienceBalanceSheet";
            sheet.levels = new RE2ExperienceBalanceSheet.RE2ExperienceLevel[12];
            // Twelve levels, so the top one (i = 11) needs 50 * 11 * 12 = 6600 EXP.
            for (int i = 0; i < sheet.levels.Length; i++)   // EXP to reach level i: 0, 100, 300, 600...
                sheet.levels[i] = new RE2ExperienceBalanceSheet.RE2ExperienceLevel { criteria = 50 * i * (i + 1), revards = new RE2Item[0] };
            game.expSheet = sheet;
            // Of the three elements, only the Map counts as collected from the start.
            game.Elements = new[] {
                new RE2Element { name = "Map", icon = Icon("Map"), collectedFromStart = true },
                new RE2Element { name = "Car keys", icon = Icon("CarKeys") },
                new RE2Element { name = "Radio", icon = Icon("Radio") } };
        }
        RE2LevelManager levels = Manager<RE2LevelManager>(roots);
        if (levels)
        {
            levels.menuLevelName = Menu;
            // Only the first episode names a cutscene scene; the others carry an empty cutscene
            // name.
            levels.campaingLevels = new[] {
                new LevelInfo { name = "Episode 1: Bridge", techName = Level, cutsceneTechName = Cutscene, image = Icon(Level) },
                new LevelInfo { name = "Episode 2: Forest", techName = Level2, cutsceneTechName = "", image = Icon(Level2) },
                new LevelInfo { name = "Episode 3: City", techName = "Episode_3_City", cutsceneTechName = "", image = Icon("Episode_3_City") } };
            levels.arenaLevels = new[] { new LevelInfo { name = "Arena 1: Parking", techName = Arena, cutsceneTechName = "", image = Icon(Arena) } };
        }
        RE2WeaponSystem.RE2WeaponSystem system = Manager<RE2WeaponSystem.RE2WeaponSystem>(roots);
        if (system)
        {
            // Copies of the shared lists, so changes the system makes to its lists leave Weapons
            // and Dummies as built.
            system.allWeapons = new List<RE2Weapon>(Weapons);
            system.allDummies = new List<RE2WeaponDummy>(Dummies);
            // The loadout a new player starts with: owned weapons, slots 0-1 light, 2-3 common, 4 super.
            system.selectedWeapons = new List<RE2Weapon> { Owned(Slot.Light, 0), Owned(Slot.Light, 1),
                Owned(Slot.Common, 0), Owned(Slot.Common, 1), Owned(Slot.Super, 0) };
        }
        // These three are made with their default fields.
        Manager<RE2SaveManager>(roots);
        Manager<RE2QualityManager>(roots);
        Manager<InputManager>(roots);
        ExplosionManager explosions = Manager<ExplosionManager>(roots);
        if (explosions)
        {
            // Built only once per process; the WFX component's flag is set before the object
            // becomes an asset.
            if (!explosionPrefab)
            {
                explosionPrefab = Node("Explosion", null, typeof(ParticleSystem), typeof(WFX_AutoDestructShuriken));
                explosionPrefab.GetComponent<WFX_AutoDestructShuriken>().useDurationFromParticleSystem = true;
                Host.MakeAsset(explosionPrefab);
                flamePrefab = Host.MakeAsset(Node("Flame", null, typeof(ParticleSystem), typeof(UnityStandardAssets.Utility.ParticleSystemDestroyer)));
            }
            explosions.explosionPrefab = explosionPrefab;
            explosions.flamePrefab = flamePrefab;
        }
        // Roots wake in the order they were added, which is what makes settings wake before the
        // sound manager; adding a manager ahead of GlobalSettings would break that.
        Wake(roots.ToArray());
    }

    /// <summary>
    /// Returns null when a T is already found; otherwise makes an inactive root named after the
    /// type, records it in roots and returns its component.
    /// </summary>
    static T Manager<T>(List<GameObject> roots) where T : Component
    {
        if (Object.FindObjectOfType<T>())
            return null;
        GameObject go = Node(typeof(T).Name, null, typeof(T));
        roots.Add(go);
        return go.GetComponent<T>();
    }

    /// <summary>
    /// Each player gets its own AudioSource on the owner's object; playOnAwake is off so nothing
    /// sounds when the manager wakes.
    /// </summary>
    static SoundManager.AudioPlayer SoundPlayer(Component owner, float volume, AudioClip[] clips)
    {
        AudioSource source = owner.gameObject.AddComponent<AudioSource>();
        source.playOnAwake = false;
        return new SoundManager.AudioPlayer { defaultVolume = volume, clips = clips, source = source };
    }

    /// The n-th weapon of the slot category that the player owns from the start (bought, or not sold).
    static RE2Weapon Owned(Slot slot, int n)
    {
        // With the weapons from BuildWeapons, the loadout resolves to browning, machete, benelli,
        // grenade and rpg; ak (300) and minigun (1500) have prices, so their dummies are not
        // bought from start and are skipped.
        foreach (RE2Weapon w in Weapons)
        {
            RE2WeaponDummy dummy = Dummies.Find(d => d.weaponPrefab == w);
            // Because of the short-circuit, n is decremented only for weapons that pass the
            // earlier tests, and a weapon with no dummy counts as owned; when fewer than n + 1
            // match, null is returned.
            if (w && w.weaponSettings.slot == slot && (!dummy || dummy.boughtFromStart) && n-- == 0)
                return w;
        }
        return null;
    }

    static void BuildMenu()
    {
        // Managers come first, so the menu's scripts wake with the managers already awake.
        Managers();
        GameObject gui = Gui();

        GameObject garage = Node("Garage");
        RE2GarageCameraManager views = Node("GarageCameraManager", garage.transform, typeof(RE2GarageCameraManager)).GetComponent<RE2GarageCameraManager>();
        GameObject agentObject = Node("GarageAgent", garage.transform, typeof(NavMeshAgent), typeof(RE2GarageController));
        Camera cam = Node("Main Camera", garage.transform, typeof(Camera)).GetComponent<Camera>();
        cam.tag = "MainCamera";

        GameObject canvas = Node("MenuCanvas", null, typeof(RectTransform), typeof(Canvas));
        Transform ui = canvas.transform;
        // The index passed to go picks an entry of views.states, so it must match that array's
        // order: 0 main, 1 campaign, 2 arena, 3 progress, 4 shop.
        UnityAction<int> go = views.SwitchCamera;
        GameObject main = Panel("MainScreen", ui);
        // The lambda becomes a persistent listener on the button.
        MenuButton("CampaignButton", main.transform, () => go(1), "Campaign");
        MenuButton("ArenaButton", main.transform, () => go(2), "Arena");
        MenuButton("ProgressButton", main.transform, () => go(3), "Progress");
        MenuButton("ShopButton", main.transform, () => go(4), "Weapons");

        // Campaign: the TV's level list, the chosen level's picture, Play or the locked / coming soon note.
        GameObject campaign = Panel("CampaignScreen", ui);
        GameObject list = Panel("LevelList", campaign.transform, typeof(GridLayoutGroup));
        list.GetComponent<GridLayoutGroup>().cellSize = new Vector2(300f, 60f);
        // A width equal to one 300-pixel cell keeps the level buttons in a single column.
        list.GetComponent<RectTransform>().sizeDelta = new Vector2(300f, 0f);
        RE2TVCampaing tv = list.AddComponent<RE2TVCampaing>();
        tv.buttPrefab = MenuButtonPrefab("LevelButton");
        tv.levelImage = Panel("LevelImage", campaign.transform, typeof(Image)).GetComponent<Image>();
        // The button's click goes straight to the TV script, which also keeps its object to show
        // or hide.
        tv.playButton = MenuButton("CampaignPlayButton", campaign.transform, tv.OnPlayButtonClick, "Play").gameObject;
        tv.comingSoon = Panel("ComingSoon", campaign.transform, typeof(Image));
        MenuText("ComingSoonText", tv.comingSoon.transform);
        MenuButton("CampaignBackButton", campaign.transform, () => go(0), "Back");

        // Arena: a horizontal strip in a scroll view; the button under the centre mark is the chosen one.
        GameObject arena = Panel("ArenaScreen", ui);
        GameObject scroll = Panel("ArenaScroll", arena.transform, typeof(ScrollRect));
        // A 600-wide view over 200-wide cells shows three arena buttons at once.
        scroll.GetComponent<RectTransform>().sizeDelta = new Vector2(600f, 250f);
        GameObject strip = Panel("ArenaList", scroll.transform, typeof(GridLayoutGroup));
        strip.GetComponent<GridLayoutGroup>().cellSize = new Vector2(200f, 200f);
        // The strip is pinned by its top-left corner to the view's top-left, one cell tall and
        // starting at zero width.
        TopLeft(strip, Vector2.zero, new Vector2(0f, 1f), new Vector2(0f, 200f));
        RE2TVArena picker = strip.AddComponent<RE2TVArena>();
        picker.scrollRect = scroll.GetComponent<ScrollRect>();
        picker.buttPrefab = MenuButtonPrefab("ArenaLevelButton");
        // A zero-size marker with a centred pivot at (100, -100) from the view's top-left sits on
        // the centre of the first 200 by 200 cell while the strip is unscrolled.
        picker.center = TopLeft(Panel("ArenaCenter", scroll.transform), new Vector2(100f, -100f), new Vector2(0.5f, 0.5f), Vector2.zero);
        MenuButton("ArenaPlayButton", arena.transform, picker.OnPlayButtonClick, "Play");
        MenuButton("ArenaBackButton", arena.transform, () => go(0), "Back");

        // Progress: level, EXP, money, kills, deaths and a row per element.
        GameObject progress = Panel("ProgressScreen", ui);
        RE2UIProgressPanel panel = progress.AddComponent<RE2UIProgressPanel>();
        panel.levelText = MenuText("LevelText", progress.transform);
        panel.expText = MenuText("ExpText", progress.transform);
        panel.expSlider = Panel("ExpSlider", progress.transform, typeof(Slider)).GetComponent<Slider>();
        panel.moneyText = MenuText("MoneyText", progress.transform);
        panel.killsText = MenuText("KillsText", progress.transform);
        panel.deathsText = MenuText("DeathsText", progress.transform);
        GameObject rows = Panel("ElementList", progress.transform, typeof(GridLayoutGroup));
        rows.GetComponent<GridLayoutGroup>().cellSize = new Vector2(300f, 50f);
        panel.elementPivot = rows.GetComponent<RectTransform>();
        // Made as an inactive root and turned into an asset below, so it serves as the prefab for
        // element rows.
        GameObject row = Node("ElementRow", null, typeof(RectTransform), typeof(Image), typeof(Toggle), typeof(RE2UIElement));
        RE2UIElement element = row.GetComponent<RE2UIElement>();
        element.img = row.GetComponent<Image>();
        element.toggler = row.GetComponent<Toggle>();
        element.text = MenuText("ElementName", row.transform);
        panel.elementPrefab = Host.MakeAsset(element);
        MenuButton("ProgressBackButton", progress.transform, () => go(0), "Back");

        // Shop: the five loadout slots, the grid of a slot's category, and one weapon's details.
        GameObject shop = Panel("ShopScreen", ui);
        RE2WeaponChooser chooser = shop.AddComponent<RE2WeaponChooser>();
        chooser.slots = Panel("WeaponSlots", shop.transform).AddComponent<RE2UIWeaponSlots>();
        chooser.slots.slotGraphics = new List<WeaponGUI>();
        for (int i = 0; i < 5; i++)
        {
            // A fresh copy for each pass, because a lambda capturing i itself would see 5 when
            // clicked.
            int slot = i;
            Button b = MenuButton("ShopSlot" + i, chooser.slots.transform, () => chooser.slots.OnClickOnSlotButton(slot));
            WeaponGUI slotGui = b.gameObject.AddComponent<WeaponGUI>();
            // Slot ids run 0 to 4, in the same order as the loadout in selectedWeapons.
            slotGui.id = i;
            slotGui.weaponIcon = Panel("ShopSlot" + i + "Icon", b.transform, typeof(Image)).GetComponent<Image>();
        }
        GameObject grid = Panel("WeaponGrid", shop.transform, typeof(GridLayoutGroup));
        chooser.grid = grid.AddComponent<RE2UIWeaponGrid>();
        chooser.grid.buttonPrefab = MenuButtonPrefab("WeaponButton");
        chooser.grid.backButton = MenuButton("GridBackButton", grid.transform, null, "Back");
        Transform d = Panel("WeaponDetails", shop.transform).transform;
        // One assignment stores the details component both on the chooser and in a local for the
        // fields below.
        RE2UIWeaponDetails details = chooser.details = d.gameObject.AddComponent<RE2UIWeaponDetails>();
        details.nameText = MenuText("WeaponName", d);
        details.iconImage = Panel("WeaponIcon", d, typeof(Image)).GetComponent<Image>();
        details.damageText = MenuText("WeaponDamage", d);
        details.clipText = MenuText("WeaponClip", d);
        details.ammoText = MenuText("WeaponAmmo", d);
        details.rateText = MenuText("WeaponRate", d);
        details.priceText = MenuText("WeaponPrice", d);
        details.levelText = MenuText("WeaponLevel", d);
        // These three buttons get no listener here.
        details.buyButton = MenuButton("BuyButton", d, null, "Buy");
        details.equipButton = MenuButton("EquipButton", d, null, "Equip");
        details.backButton = MenuButton("DetailsBackButton", d, null, "Back");
        MenuButton("ShopBackButton", shop.transform, () => go(0), "Back");

        // The garage views, one per screen (index 1 the campaign TV, whose screen lights only then).
        Transform g = garage.transform;
        views.length = 2f;
        // Each view's uiObjects is the screen shown with it, so views and screens stay paired by
        // index.
        views.states = new[] {
            GarageView(g, "MenuView", new Vector3(0f, 1.6f, -4f), new Vector3(0f, 1.2f, 2f), main),
            GarageView(g, "CampaignView", new Vector3(3f, 1.4f, -1f), new Vector3(4.5f, 1.3f, 0.5f), campaign),
            GarageView(g, "ArenaView", new Vector3(-3f, 1.8f, -1f), new Vector3(-5f, 1f, 3f), arena),
            GarageView(g, "ProgressView", new Vector3(0f, 1.5f, 1f), new Vector3(0f, 1.5f, 4f), progress),
            GarageView(g, "ShopView", new Vector3(2f, 1.2f, 2f), new Vector3(3f, 1f, 4f), shop) };
        GameObject set = Node("TV", g, typeof(RETVActivator));
        // Placed on CampaignView's look target (4.5, 1.3, 0.5), so the campaign view faces the TV.
        set.transform.position = new Vector3(4.5f, 1.3f, 0.5f);
        set.GetComponent<RETVActivator>().obj = Panel("TVScreen", set.transform, typeof(Image));
        set.GetComponent<RETVActivator>().obj.GetComponent<Image>().sprite = Icon("TVPicture");

        // The views and the controller share one controller and one NavMeshAgent, both taken from
        // the agent object.
        RE2GarageController controller = views.controller = agentObject.GetComponent<RE2GarageController>();
        controller.agent = views.agent = agentObject.GetComponent<NavMeshAgent>();
        controller.mainCamera = cam;
        // Agent and main camera start at view 0's placement and rotation, so the menu opens on the
        // main screen's view.
        agentObject.transform.position = cam.transform.position = views.states[0].cam.transform.position;
        cam.transform.rotation = views.states[0].cam.transform.rotation;

        // Everything is switched on only after all references are set, in the order gui, canvas,
        // garage.
        Wake(gui, canvas, garage);
    }

    /// <summary>
    /// Builds a look-at target and a disabled camera used as a placement; for MenuView the
    /// direction (0, -0.4, 6) tilts the view slightly down.
    /// </summary>
    static GarageState GarageView(Transform garage, string name, Vector3 position, Vector3 lookAt, GameObject ui)
    {
        GameObject target = Node(name + "Target", garage);
        target.transform.position = lookAt;
        Camera view = Node(name, garage, typeof(Camera)).GetComponent<Camera>();
        // Disabled, so only the main camera renders; the view supplies just position and rotation.
        view.enabled = false;   // a placement for the main camera, not a camera that renders
        view.transform.position = position;
        view.transform.rotation = Quaternion.LookRotation(lookAt - position);
        return new GarageState { cam = view, camTarget = target, uiObjects = ui };
    }

    /// <summary>
    /// The RectTransform comes first, so any UI components added after it sit on a rect; with a
    /// parent given, the panel is not made inactive.
    /// </summary>
    static GameObject Panel(string name, Transform parent, params System.Type[] components)
    {
        GameObject go = Node(name, parent, typeof(RectTransform));
        foreach (System.Type t in components)
            go.AddComponent(t);
        return go;
    }

    /// <summary>
    /// Both anchors sit at the parent's top-left corner, so anchoredPosition is measured from that
    /// corner and sizeDelta is the full size.
    /// </summary>
    static RectTransform TopLeft(GameObject go, Vector2 position, Vector2 pivot, Vector2 size)
    {
        RectTransform rect = go.GetComponent<RectTransform>();
        rect.anchorMin = rect.anchorMax = new Vector2(0f, 1f);
        rect.pivot = pivot;
        rect.sizeDelta = size;
        rect.anchoredPosition = position;
        return rect;
    }

    /// <summary>
    /// Defaults to an empty text.
    /// </summary>
    static Text MenuText(string name, Transform parent, string text = "")
    {
        Text t = Panel(name, parent, typeof(Text)).GetComponent<Text>();
        t.text = text;
        return t;
    }

    /// A button with its image and label; onClick is the call wired in the editor (none when the script adds its own).
    static Button MenuButton(string name, Transform parent, UnityAction onClick, string label = null)
    {
        // The Image is added before the Button.
        Button b = Panel(name, parent, typeof(Image), typeof(Button)).GetComponent<Button>();
        if (onClick != null)
            b.onClick.AddPersistentListener(onClick);
        // A null label adds no child, whereas an empty string would add an empty label.
        if (label != null)
            MenuText(name + "Label", b.transform, label);
        return b;
    }

    /// A button prefab (asset) that a picker copies once per entry and labels through its Text.
    static Button MenuButtonPrefab(string name)
    {
        // A root, so it starts inactive; its one child is named Label, for the picker to fill per
        // copy.
        Button b = Node(name, null, typeof(RectTransform), typeof(Image), typeof(Button)).GetComponent<Button>();
        MenuText("Label", b.transform);
        return Host.MakeAsset(b);
    }
}
