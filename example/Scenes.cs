/*
 * Lays out each scene from code when the engine player asks for it by name. Build picks the main
 * menu, the sandbox or a battle, where a battle is one of the numbered levels or the custom
 * battle. Small helpers create UI objects under a parent and attach labels, images, buttons and
 * toggles. The scene builders wire the game's components to each other and to the assets in
 * Prefabs, which must already be built. Exists and LevelNumber decide which names count as scenes,
 * and LevelNumber also gives a battle its level, which sets how many enemies are placed and of
 * which kinds.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Builds the game's scenes in code, as the engine would load them: MainScene, Level1 .. Level52,
/// CustomBattle and Sandbox.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// Highest level number. Level names beyond it do not exist.
    /// </summary>
    public const int LevelCount = 52;

    public static bool Exists(string sceneName)
    {
        // The main scene and custom battle names come from Consts. "Sandbox" is recognised only
        // here and in Build.
        return sceneName == Consts.Scenes.MainScene || sceneName == Consts.Scenes.CustomBattleLevel || sceneName == "Sandbox" || LevelNumber(sceneName) > 0;
    }

    static int LevelNumber(string sceneName)
    {
        var level = 0;
        // int.TryParse alone would accept a leading sign, leading zeros or surrounding spaces, so
        // the number must also rebuild the exact name and lie in 1..52. A suffix "07" parses to 7,
        // but the prefix followed by 7 is a different string, so the result is 0. Zero is returned
        // for every name that is not a level.
        var isLevel = sceneName.StartsWith(Consts.Scenes.LevelScene) && int.TryParse(sceneName.Substring(Consts.Scenes.LevelScene.Length), out level);
        return isLevel && level >= 1 && level <= LevelCount && sceneName == Consts.Scenes.LevelScene + level ? level : 0;
    }

    public static void Build(string sceneName)
    {
        // Every name other than the main scene and "Sandbox" goes to BattleScene. The custom
        // battle has level number 0 and is two-sided. Host's load command checks Exists before
        // loading.
        if (sceneName == Consts.Scenes.MainScene)
            MainScene();
        else if (sceneName == "Sandbox")
            Sandbox();
        else
            BattleScene(LevelNumber(sceneName), sceneName == Consts.Scenes.CustomBattleLevel);
    }

    static GameObject Ui(string name, Transform parent, bool active = true)
    {
        // Creates a RectTransform object under parent, keeping local values. Passing active false
        // hides it and everything later added under it.
        var gameObject = new GameObject(name, typeof(RectTransform));
        gameObject.transform.SetParent(parent, false);
        gameObject.SetActive(active);
        return gameObject;
    }

    static Text Label(string name, Transform parent, string text = "")
    {
        var label = Ui(name, parent).AddComponent<Text>();
        label.text = text;
        return label;
    }

    static Image Picture(string name, Transform parent)
    {
        return Ui(name, parent).AddComponent<Image>();
    }

    static Button Btn(string name, Transform parent, UnityAction onClick = null)
    {
        var button = Picture(name, parent).gameObject.AddComponent<Button>();
        // Buttons created without a listener are handed to a component field instead.
        if (onClick != null)
            button.onClick.AddListener(onClick);
        return button;
    }

    static ToggleButton Toggle(string name, Transform parent, bool isOn)
    {
        // The button's own Image becomes the ToggleButton's ToggleImage, together with the on and
        // off sprites from Prefabs.
        var toggle = Btn(name, parent).gameObject.AddComponent<ToggleButton>();
        toggle.IsOn = isOn;
        toggle.ToggleImage = toggle.GetComponent<Image>();
        toggle.OnSprite = Prefabs.OnSprite;
        toggle.OffSprite = Prefabs.OffSprite;
        return toggle;
    }

    static void MessageBox(Transform canvas)
    {
        var messageBox = Ui("MessageBox", canvas).AddComponent<MessageBoxUI>();
        // The message panel starts inactive. MessageBoxUI receives three colours, for
        // notifications, warnings and errors.
        messageBox.MainPanelTransform = Ui("MessagePanel", messageBox.transform, false).transform;
        messageBox.MessageText = Label("MessageText", messageBox.MainPanelTransform);
        messageBox.NotificationColor = Color.white;
        messageBox.WarningColor = new Color(1, 0.8f, 0);
        messageBox.ErrorColor = new Color(1, 0, 0);
    }

    static void MainScene()
    {
        var eventSystem = Prefabs.Obj("EventSystem");
        eventSystem.AddComponent<EventSystem>();
        // Only the main menu's event system also gets the drag scaler and the target frame-rate
        // component.
        eventSystem.AddComponent<EventSystemDragScaller>();
        eventSystem.AddComponent<SetTargetFps>();
        var canvas = Ui("Canvas", null).transform;

        var startMenu = Ui("StartMenu", canvas).AddComponent<StartPanelUI>();
        // Each menu panel is created inactive under its owner, and its buttons call StartPanelUI's
        // methods directly.
        startMenu.MainPanelTransform = Ui("StartPanel", startMenu.transform, false).transform;
        Label("Title", startMenu.MainPanelTransform, "Battle");
        Btn("LevelSelectButton", startMenu.MainPanelTransform, startMenu.OpenLevelSelect);
        Btn("CustomBattleButton", startMenu.MainPanelTransform, startMenu.OpenCustomBattle);
        Btn("ExitButton", startMenu.MainPanelTransform, startMenu.Exit);

        var levelManager = Ui("LevelManager", canvas).AddComponent<LevelManagerUI>();
        levelManager.MainPanelTransform = Ui("LevelPanel", levelManager.transform, false).transform;
        // The level list starts empty. LevelManagerUI is given the LevelEntry prefab built by
        // Prefabs.
        levelManager.EntriesContainer = Ui("LevelList", levelManager.MainPanelTransform).transform;
        levelManager.LevelEntryPrefab = Prefabs.LevelEntry;
        var scrollbar = Ui("LevelScrollbar", levelManager.MainPanelTransform);
        scrollbar.AddComponent<Scrollbar>();
        scrollbar.AddComponent<ScrollBarRewinder>();

        var godMode = Ui("GodMode", canvas).AddComponent<GodModeUI>();
        godMode.EnableGodCaller = Btn("GodModeCaller", godMode.transform);
        godMode.GodModePanel = Ui("GodModePanel", godMode.transform, false).transform;
        // The password field sits under an inactive panel, so Host's type command cannot find it
        // until that panel is active.
        godMode.GodModePassInput = Ui("GodModePassInput", godMode.GodModePanel).AddComponent<InputField>();
        godMode.GodModeAcceptButton = Btn("GodModeAcceptButton", godMode.GodModePanel);
        godMode.ClosePanelButton = Btn("GodModeCloseButton", godMode.GodModePanel);
        MessageBox(canvas);
    }

    /// <summary>
    /// A level (one-sided, with enemies placed beforehand) or the custom battle (two-sided).
    /// </summary>
    static void BattleScene(int level, bool twoSided)
    {
        Prefabs.Obj("EventSystem").AddComponent<EventSystem>();
        // The camera starts 20 up and 28 back from the centre, pitched down 40. CameraControl is
        // given bounds and an angle range of 10 to 80.
        var camera = Prefabs.Obj("Main Camera", null, new Vector3(0, 20, -28));
        camera.transform.localEulerAngles = new Vector3(40, 0, 0);
        camera.AddComponent<Camera>();
        var cameraControl = camera.AddComponent<CameraControl>();
        cameraControl.MoveSpeed = 5;
        cameraControl.MinBounds = new Vector3(-30, 5, -45);
        cameraControl.MaxBounds = new Vector3(30, 40, 30);
        cameraControl.MinAngle = 10;
        cameraControl.MaxAngle = 80;
        var music = Prefabs.Obj("BattleMusic");
        music.AddComponent<AudioSource>();
        var battleMusic = music.AddComponent<BattleMusic>();
        battleMusic.DeploymentAudioClip = Prefabs.DeploymentClip;
        battleMusic.BattleAudioClip = Prefabs.BattleClip;

        var ground = Prefabs.Obj("Ground", null, new Vector3(0, -0.5f, 0));
        // The ground is a 60 by 60 box whose top face is at y 0, since it is 1 thick and centred
        // at -0.5.
        ground.AddComponent<BoxCollider>().size = new Vector3(60, 1, 60);
        ground.AddComponent<DebugLayer>();
        for (var side = 1; side <= 2; side++)
        {
            // Side 1's zone is centred at z -9 and side 2's at z 9, each scaled 30 by 12.
            var zone = Prefabs.Obj("ZoneSide" + side, null, new Vector3(0, 0, side == 1 ? -9 : 9));
            zone.transform.localScale = new Vector3(30, 1, 12);
            zone.AddComponent<Renderer>();
            zone.AddComponent<UnitDeploymentZone>().Side = side;
        }
        var fallout = Prefabs.Obj("Fallout", null, new Vector3(0, -20, 0));
        var falloutBox = fallout.AddComponent<BoxCollider>();
        falloutBox.size = new Vector3(200, 2, 200);
        // A wide trigger 20 below the ground, carrying FalloutCacher.
        falloutBox.isTrigger = true;
        fallout.AddComponent<FalloutCacher>();
        var crate = Prefabs.Obj("Crate", null, new Vector3(20, 0.5f, 0));
        crate.AddComponent<Renderer>();
        crate.AddComponent<BoxCollider>();
        var crateBody = crate.AddComponent<Rigidbody>();
        crateBody.useGravity = false;
        crateBody.drag = 1;
        crate.AddComponent<ObjectDestoyScript>().DestroyEffect = Prefabs.Explosion;
        // The crate's health is configured to 100 once its other components are in place.
        crate.GetComponent<ElementHealth>().Configure(100);
        var clouds = Prefabs.Obj("Clouds", null, new Vector3(0, 8, 10));
        clouds.transform.localScale = new Vector3(40, 4, 10);
        clouds.AddComponent<Renderer>();
        var cloudGenerator = clouds.AddComponent<BoxObjectGenerator>();
        cloudGenerator.ObjectToGenerate = new List<Transform> { Prefabs.Cloud };
        cloudGenerator.RandomRotationYFromMax = 360;

        var managers = Prefabs.Obj("GameManager");
        managers.AddComponent<GameManager>();
        managers.AddComponent<UnitManager>();
        managers.AddComponent<Clicker>();
        managers.AddComponent<InputManager>();
        var configuration = managers.AddComponent<LevelConfiguration>();
        // The custom battle gets 1500 cash, up to 10 units and placement on both sides. Levels get
        // 600 cash, 6 units and one side.
        configuration.LevelCash = twoSided ? 1500 : 600;
        configuration.MaxUnitCount = twoSided ? 10 : 6;
        configuration.AllowPlaceUnitsBothSides = twoSided;
        var uiMasterControl = managers.AddComponent<UIMasterControl>();
        managers.AddComponent<CollistionIgnorer>();
        managers.AddComponent<LayersManager>();
        managers.AddComponent<ScriptManager>();
        var deploymentManager = managers.AddComponent<UnitDeploymentManager>();
        deploymentManager.UnitConfigurationListSo = Prefabs.Configurations;
        deploymentManager.ActiveEntryColorMark = new Color(0, 1, 0);
        for (var side = 1; side <= 2; side++)
            Prefabs.Obj("CashManager" + side).AddComponent<CashManager>().Side = side;

        var canvas = Ui("Canvas", null).transform;
        var deploymentPanel = Ui("DeploymentPanel", canvas).transform;
        var battlePanel = Ui("BattlePanel", canvas).transform;
        // Each list holds a single panel, so deployment and battle UI are separate subtrees.
        uiMasterControl.DeploymentGuiTransforms = new List<Transform> { deploymentPanel };
        uiMasterControl.BattleGuiTransforms = new List<Transform> { battlePanel };

        deploymentManager.UnitDeploymentPanel = Ui("UnitPanel", deploymentPanel).transform;
        foreach (var unit in Prefabs.Units)
        {
            // One entry per unit prefab, named after its type and priced from Prices. The lookup
            // cannot miss, because both dictionaries are filled for the same eight types.
            var entry = Picture(unit.Key.ToString(), deploymentManager.UnitDeploymentPanel).gameObject.AddComponent<UnitEntryUI>();
            entry.UnitType = unit.Key;
            entry.Price = Prefabs.Prices[unit.Key];
            entry.Prefab = unit.Value;
            // Each entry gets an empty price label named after its type plus "Price".
            Label(unit.Key + "Price", entry.transform);
        }
        var deploymentUI = Ui("DeploymentTools", deploymentPanel).AddComponent<DeploymentUI>();
        deploymentUI.DeleteToolBtnImage = Btn("DeleteToolButton", deploymentUI.transform, deploymentUI.DeleteToolClick).GetComponent<Image>();
        deploymentUI.ActiveDeleteToolColor = new Color(1, 0, 0);
        Btn("DeleteAllButton", deploymentUI.transform, deploymentUI.DeleteAllClick);
        Btn("StartBattleButton", deploymentPanel, uiMasterControl.StartBattle);
        for (var side = 1; side <= 2; side++)
        {
            var cashStat = Ui("CashStat" + side, deploymentPanel).AddComponent<CashStatUI>();
            cashStat.Side = side;
            cashStat.MainPanelTransform = Ui("CashPanel" + side, cashStat.transform).transform;
            cashStat.CashText = Label("Cash" + side + "Text", cashStat.MainPanelTransform);
            cashStat.UnitCountText = Label("UnitsLeft" + side + "Text", cashStat.MainPanelTransform);
        }
        var info = Ui("DeploymentInfo", deploymentPanel).AddComponent<DeploymentInfoUI>();
        // The info toggle starts off and its panel inactive.
        info.ToggleButton = Toggle("InfoToggle", info.transform, false);
        info.MainPanel = Ui("InfoPanel", info.transform, false).transform;
        info.TitleText = Label("InfoTitle", info.MainPanel);
        info.DamageText = Label("InfoDamage", info.MainPanel);
        info.TotalHpText = Label("InfoTotalHp", info.MainPanel);
        info.HpPerPartText = Label("InfoHpPerPart", info.MainPanel);
        info.SpeedText = Label("InfoSpeed", info.MainPanel);
        info.RangeText = Label("InfoRange", info.MainPanel);
        var hint = Label("StartHint", deploymentPanel, "Place your units, then start the battle");
        hint.gameObject.AddComponent<CanvasGroup>();
        var blinker = hint.gameObject.AddComponent<CanvasGroupBlinker>();
        blinker.BlinkFrom = 0.2f;
        blinker.MaxStayTime = 0.5f;

        var status = battlePanel.gameObject.AddComponent<RagdollStatusUI>();
        // The status toggle starts on, unlike the info toggle.
        status.ToggleBtn = Toggle("StatusToggle", battlePanel, true);
        status.SelectUnitPanel = Ui("SelectUnitPanel", battlePanel).transform;
        Label("SelectUnitText", status.SelectUnitPanel, "Tap a unit to see its health");
        status.SchemaPanel = Ui("SchemaPanel", battlePanel).transform;
        status.TitleText = Label("UnitTitleText", status.SchemaPanel);
        status.HpText = Label("UnitHpText", status.SchemaPanel);
        status.HealthPerPartText = Label("PartHealthText", status.SchemaPanel);
        status.LowHpColor = new Color(1, 0, 0);
        status.MaxHpColor = new Color(0, 1, 0);
        // Every BodyPartTypeEnum value except Undefined gets an image, which reflection stores in
        // RagdollStatusUI's public field of the same name. A value without such a field makes
        // GetField return null, and SetValue then throws.
        foreach (BodyPartTypeEnum part in Enum.GetValues(typeof(BodyPartTypeEnum)))
        {
            if (part == BodyPartTypeEnum.Undefined)
                continue;
            var image = Picture("Part" + part, status.SchemaPanel);
            image.gameObject.AddComponent<RagdollStatElementUI>().BodyPartType = part;
            typeof(RagdollStatusUI).GetField(part.ToString()).SetValue(status, image);
        }

        var time = Ui("TimeManager", canvas);
        time.AddComponent<ConstTimeScale>();
        var timeManager = time.AddComponent<TimeManagerUI>();
        timeManager.MainPanel = Ui("TimePanel", time.transform).transform;
        // The speed and play-pause buttons call TimeManagerUI's methods directly, and
        // ConstTimeScale sits on the same object.
        timeManager.SpeedUpButton = Btn("SpeedUpButton", timeManager.MainPanel, timeManager.SwitchToNext);
        timeManager.SpeedDownButton = Btn("SpeedDownButton", timeManager.MainPanel, timeManager.SwitchToPrev);
        timeManager.PausePlayeImage = Btn("PlayPauseButton", timeManager.MainPanel, timeManager.TogglePlayPause).GetComponent<Image>();
        timeManager.SpeedText = Label("SpeedText", timeManager.MainPanel);
        timeManager.PlaySprite = Prefabs.PlaySprite;
        timeManager.PauseSprite = Prefabs.PauseSprite;

        var moveControls = Ui("MoveControls", canvas).AddComponent<MoveControllerUI>();
        moveControls.DownColor = new Color(0.5f, 0.5f, 1);
        // Each move button is an image with a MoveControllButton, assigned to MoveControllerUI by
        // direction.
        Func<string, MoveControllButton> moveButton = name => Picture(name, moveControls.transform).gameObject.AddComponent<MoveControllButton>();
        moveControls.BtnForward = moveButton("MoveForward");
        moveControls.BtnBackward = moveButton("MoveBackward");
        moveControls.BtnLeft = moveButton("MoveLeft");
        moveControls.BtnRight = moveButton("MoveRight");
        moveControls.BtnUp = moveButton("MoveUp");
        moveControls.BtnDown = moveButton("MoveDown");
        foreach (var joystickName in new[] { "Move", "Look" })
            Ui(joystickName + "Joystick", canvas).AddComponent<UltimateJoystick>().joystickName = joystickName;
        // The "Crate" label is given the crate's transform through GuiSnapToObject.
        Label("CrateLabel", canvas, "Crate").gameObject.AddComponent<GuiSnapToObject>().SnapTo = crate.transform;
        MessageBox(canvas);

        // The custom battle stops here, with no enemies placed.
        if (twoSided)
            return;
        var enemyConfigurator = managers.AddComponent<EnemyUnitConfigurator>();
        // Enemies belong to side 2, and their configurator has ConfigreAllOnStart set.
        enemyConfigurator.Side = 2;
        enemyConfigurator.ConfigreAllOnStart = true;
        var enemyTypes = new[] { UnitTypeEnum.Knight, UnitTypeEnum.Archer, UnitTypeEnum.CrossbowMan, UnitTypeEnum.Wizard };
        // Integer division gives one enemy for levels 1 to 13, two for 14 to 26, three for 27 to
        // 39 and four for 40 to 52.
        var enemyCount = 1 + (level - 1) / 13;
        for (var i = 0; i < enemyCount; i++)
        {
            // Types cycle through the four kinds from the level's offset. Enemies stand 3 apart,
            // centred on x 0 at z 10, turned to face -z. For level 14 there are two enemies, with
            // indexes 13 % 4 = 1 and 14 % 4 = 2: an archer at x -1.5 and a crossbow man at x 1.5.
            UnityEngine.Object.Instantiate(Prefabs.Units[enemyTypes[(level - 1 + i) % enemyTypes.Length]],
                new Vector3(3 * i - 1.5f * (enemyCount - 1), 0, 10), Quaternion.Euler(0, 180, 0));
        }
    }

    /// <summary>
    /// A walker on a planet followed by its camera, and an AI driver with a target and a held prop.
    /// </summary>
    static void Sandbox()
    {
        Prefabs.Obj("EventSystem").AddComponent<EventSystem>();
        var planet = Prefabs.Obj("Planet");
        planet.transform.localScale = Vector3.one * 8;
        planet.AddComponent<Renderer>();
        // The walker starts at (3, 4, 0), next to the planet, which is scaled by 8.
        var walker = Prefabs.Obj("Walker", null, new Vector3(3, 4, 0));
        var gravity = walker.AddComponent<Gravity>();
        // Gravity's planet field is private, so it is set by reflection. If no such field exists,
        // GetField returns null and SetValue throws.
        typeof(Gravity).GetField("planet", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(gravity, planet.transform);
        walker.AddComponent<PlayerMachine>();
        walker.AddComponent<PlayerInputController>();
        walker.AddComponent<MoodiePlayerMachine>();
        walker.AddComponent<CustomController>();
        var camera = Prefabs.Obj("Main Camera");
        camera.AddComponent<Camera>();
        // The camera is given the walker as its PlayerTarget.
        camera.AddComponent<MoodiePlayerCamera>().PlayerTarget = walker;

        var target = Prefabs.Obj("AITarget", null, new Vector3(25, 0, 5));
        var driver = Prefabs.Obj("AIDriver", null, new Vector3(20, 0, 0));
        // The driver starts at (20, 0, 0) with its move target 5 ahead in x and 5 in z.
        driver.AddComponent<TabsAIMelee>().MoveTarget = target.transform;
        var prop = Prefabs.Obj("Prop", null, new Vector3(20, 1, 0.5f));
        var propBody = prop.AddComponent<Rigidbody>();
        propBody.isKinematic = true;
        propBody.mass = 3;
        // The prop is kinematic with mass 3. Its own ConfigurableJoint becomes the prop script's
        // muscle, and the driver's PropRoot starts with it as its current prop.
        var propScript = prop.AddComponent<TabsPropScript>();
        propScript.muscle = prop.AddComponent<ConfigurableJoint>();
        driver.AddComponent<RootMotion.Dynamics.PropRoot>().currentProp = propScript;
    }
}
