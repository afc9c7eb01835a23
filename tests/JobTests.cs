/*
 * Each test plays a job through the Game helper as a player would. It loads a scene, sends host
 * commands such as click, type, tap, hold, stick and wait, and then checks either the printed
 * screen or components found in the scene. JobTests covers the main menu, level select, god mode,
 * deployment, the info panel and the start of a battle. BattleJobTests starts with every level
 * unlocked and lets placed units fight. SceneJobTests covers the camera, the sandbox walker and
 * driver, and small scene helpers. Every test starts from a new Game with its own saved progress
 * file.
 */
using System.Linq;
using Assets.Scripts.Levels;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// One test a job of ../shared/JOBS.md, played from the host example as a player would.
/// </summary>
public class JobTests
{
    [Fact]
    public void MainMenuOpensLevelSelectGuardsCustomBattleAndExits()
    {
        var game = new Game();
        Assert.Contains("image LevelSelectButton", game.Show());
        var refused = game.Run("click CustomBattleButton", "show");
        // A fresh save refuses the custom battle, so the player stays on the main menu and sees
        // the unlock message.
        Assert.Contains("scene MainScene", refused);
        Assert.Contains("text MessageText: Unlock at least level 10 to play custom battle !", refused);
        var levelSelect = game.Run("click LevelSelectButton", "show");
        Assert.Contains("image LevelEntry1:", levelSelect);
        Assert.DoesNotContain("image LevelSelectButton", levelSelect);

        // With this unlock, the same button now loads CustomBattle, while the fresh save above was
        // refused.
        GameStorageManager.UnlockLevel(9);
        Assert.Contains("scene CustomBattle", game.Run("load MainScene", "click CustomBattleButton", "show"));
        game.Run("load MainScene", "click ExitButton");
        // Clicking ExitButton must reach Application.Quit, which the host reports through HasQuit.
        Assert.True(game.Host.HasQuit);
    }

    [Fact]
    public void LevelSelectListsEveryLevelAndStartsOnlyPlayableOnes()
    {
        var game = new Game();
        var screen = game.Run("click LevelSelectButton", "show");
        var entries = Object.FindObjectsOfType<LevelEntryUI>();
        // Assert.Equal compares in order, so the entries must come back numbered 1 to 52 in that
        // order.
        Assert.Equal(Enumerable.Range(1, 52).Select(x => x.ToString()), entries.Select(x => x.NumberText.text));
        Assert.Contains("image LevelEntry1: 1 1 1 1 Unlocked", screen);
        Assert.Contains("image LevelEntry2: 1 1 1 1 Locked", screen);

        // Clicking the locked second entry leaves the player on the main menu; only the unlocked
        // first entry loads its level.
        Assert.Contains("scene MainScene", game.Run("click LevelEntry2", "show"));
        Assert.Contains("scene Level1", game.Run("click LevelEntry1", "show"));
        // Starting a level also records it, both by scene name and as level number 1.
        Assert.Equal("Level1", LevelPersistent.LoadedLevel);
        Assert.Equal(1, LevelInfo.GetCurrentLevel());
    }

    [Fact]
    public void GodModePasswordUnlocksEveryLevelForGood()
    {
        var game = new Game();
        // Ten clicks on the caller are not enough to open the panel.
        game.Run(Enumerable.Repeat("click GodModeCaller", 10).ToArray());
        Assert.False(Game.Find<Transform>("GodModePanel").gameObject.activeSelf);
        // The eleventh click opens it. A wrong password keeps the panel open and unlocks nothing.
        game.Run("click GodModeCaller", "type GodModePassInput wrong", "click GodModeAcceptButton");
        Assert.True(Game.Find<Transform>("GodModePanel").gameObject.activeSelf);
        Assert.False(GameStorageManager.IsLevelUnlocked(0));

        game.Run("click GodModeCloseButton");
        Assert.False(Game.Find<Transform>("GodModePanel").gameObject.activeSelf);
        // The right password closes the panel on accept.
        game.Run("click GodModeCaller", "type GodModePassInput GOD_MODE_PASSWORD", "click GodModeAcceptButton");
        Assert.False(Game.Find<Transform>("GodModePanel").gameObject.activeSelf);
        // A second Game on the same progress file reloads what was saved, so the checks below show
        // that the unlock was written to the file and not only held in memory.
        new Game(null, game.PlayerPrefsPath);
        Assert.Equal(51, GameStorageManager.MaxUnlockedLevel());
        Assert.True(GameStorageManager.AllLevelsModels.All(x => x.IsUnlocked));
    }

    [Fact]
    public void DeploymentPlacesSpendsDeletesAndRefunds()
    {
        var game = new Game("Level1");
        // Place taps at 2 -8 on the player's side, and the archer it returns belongs to side 1.
        var archer = game.Place(UnitTypeEnum.Archer, 2, -8);
        Assert.Equal(1, archer.Side);
        Assert.Equal(new Color(0, 1, 0), Game.Find<Image>("Archer").color);
        var screen = game.Show();
        // Cash falls from 600 to 480 here and is back to 600 after the delete below, so the archer
        // costs 120.
        Assert.Contains("text Cash1Text: Cash : 480", screen);
        Assert.Contains("text UnitsLeft1Text: Units left : 5", screen);
        Assert.DoesNotContain("Cash2Text", screen);
        // Taps at 0 0 and at -17 -8 place nothing, while the tap at 2 -8 did.
        Assert.Null(game.Place(UnitTypeEnum.Archer, 0, 0));
        Assert.Null(game.Place(UnitTypeEnum.Archer, -17, -8));

        // The wizard entry is not deployable on this level, so picking it only shows a message.
        Assert.Contains("text MessageText: Unit deployment will be enabled in next maps.", game.Run("click Wizard", "show"));
        game.Run("click DeleteToolButton");
        // A direct delete on empty ground at the origin comes before the tap on the archer. After
        // that tap the test expects no side-1 units and the 120 refunded.
        Game.Find<UnitDeploymentManager>().TryExecuteCommand(Vector3.zero, Game.Find<Transform>("Ground"));
        game.Run("tap 2 -8", "wait 0.1");
        Assert.Empty(Game.Units(1));
        Assert.Contains("text Cash1Text: Cash : 600", game.Show());
    }

    [Fact]
    public void InfoPanelShowsThePickedEntryWhileToggledOn()
    {
        var game = new Game("Level1");
        game.Run("click Knight");
        // Picking an entry alone shows no info; the toggle must be on as well.
        Assert.DoesNotContain("InfoTitle", game.Show());
        var screen = game.Run("click InfoToggle", "show");
        Assert.Contains("text InfoTitle: Knight", screen);
        Assert.Contains("text InfoTotalHp: 300", screen);
        Assert.Contains("text InfoHpPerPart: 60", screen);
        // The knight shows NaN as its range, while the archer's range of 12 matches how far apart
        // the archers stop in battle.
        Assert.Contains("text InfoRange: NaN", screen);
        Assert.Contains("text InfoRange: 12", game.Run("click Archer", "show"));
        // Turning the toggle off hides the info again, even with an entry still picked.
        Assert.DoesNotContain("InfoTitle", game.Run("click InfoToggle", "show"));
    }

    [Fact]
    public void BattleStartsOnlyWithUnitsAndSwitchesThePanels()
    {
        var game = new Game("Level1");
        // With no unit placed, the start button only shows a message and the game stays in
        // deployment.
        Assert.Contains("text MessageText: You must place at least one unit !", game.Run("click StartBattleButton", "show"));
        Assert.Equal(GameStateEnum.Deployment, Game.Find<GameManager>().GameState);

        game.Place(UnitTypeEnum.Knight, 0, -8);
        var screen = game.Run("click StartBattleButton", "show");
        Assert.Equal(GameStateEnum.Battle, Game.Find<GameManager>().GameState);
        // Once the battle starts, the deployment button is gone and the status toggle and speed
        // text appear.
        Assert.DoesNotContain("StartBattleButton", screen);
        Assert.Contains("image StatusToggle", screen);
        Assert.Contains("text SpeedText: Time 1.00", screen);
        var music = Game.Find<AudioSource>();
        // The battle also switches the music to BattleClip and starts it.
        Assert.Equal("BattleClip", music.clip.name);
        Assert.True(music.isPlaying);
    }
}

public class BattleJobTests
{
    [Fact]
    public void MeleeUnitsCloseInSwingAndFightUntilOneFalls()
    {
        var game = Game.CustomBattle();
        var blue = game.Place(UnitTypeEnum.Knight, 0, -5);
        var red = game.Place(UnitTypeEnum.Knight, 0, 5);
        // The knights start 10 apart, at z -5 and z 5, and within 5 seconds they close to 1.6 or
        // less.
        game.Run("click StartBattleButton", "wait 5");
        Assert.InRange(Vector3.Distance(blue.transform.position, red.transform.position), 0, 1.6f);
        foreach (var unit in new[] { blue, red })
        {
            // More than one hit: the swing takes the blade off the part and back.
            Assert.InRange(unit.UnitBase.Health.Hp, 1, 260);
            // Total hp lost equals the damage summed over the body parts: at 240 hp, for example,
            // the parts together have lost 60.
            Assert.Equal(300 - unit.UnitBase.Health.Hp, unit.UnitBase.RagdollManager.ElementHealths.Sum(x => x.MaxHealth - x.Health));
        }

        game.Run("wait 30");
        var fallen = new[] { blue, red }.First(x => x.UnitBase.Health.Hp <= 0);
        var position = fallen.transform.position;
        // The screen shows the fallen unit's hp as negative, and its position stays the same over
        // the next 2 seconds.
        Assert.Contains("side " + fallen.Side + " hp -", game.Run("wait 2", "show"));
        Assert.Equal(position, fallen.transform.position);
    }

    [Fact]
    public void ArchersStopInsideTheirRangeAndShootEachOther()
    {
        var game = Game.CustomBattle();
        var blue = game.Place(UnitTypeEnum.Archer, 0, -14);
        var red = game.Place(UnitTypeEnum.Archer, 0, 14);
        game.Run("click StartBattleButton", "wait 8");
        var pinned = false;
        // After the 8 seconds, this waits up to 40 more steps of 0.1 second for an arrow pinned
        // into a part that carries ElementHealth.
        for (var i = 0; i < 40 && !pinned; i++)
        {
            game.Run("wait 0.1");
            pinned = Object.FindObjectsOfType<ProjectileArrow>().Any(x => x.DebugIsPinned && x.transform.parent.GetComponent<ElementHealth>());
        }
        Assert.True(pinned);
        // They start 28 apart and stop between 10 and 12, which is inside the archer range of 12.
        Assert.InRange(Vector3.Distance(blue.transform.position, red.transform.position), 10, 12);
        Assert.True(blue.UnitBase.Health.Hp < 200 && red.UnitBase.Health.Hp < 200);
    }

    [Fact]
    public void CrewMansTheCannonWhichFiresUntilTheCrewDies()
    {
        var game = Game.CustomBattle();
        var crew = game.Place(UnitTypeEnum.Cannon, 0, -10);
        var knight = game.Place(UnitTypeEnum.Knight, 6, 10);
        var cannon = Game.Find<CannonScript>();
        int prepared = 0, fired = 0;
        float speed = 0;
        cannon.PrepareToFire += () => prepared++;
        // Speed is read from the last ProjectileScript found when Fired runs, which the test takes
        // to be the new shot.
        cannon.Fired += () => { fired++; speed = Object.FindObjectsOfType<ProjectileScript>().Last().Rigidbody.velocity.magnitude; };
        game.Run("click StartBattleButton", "wait 10");
        Assert.True(crew.GetComponent<CrewUnitController>().IsOnPosition);
        Assert.True(fired > 0 && prepared >= fired);
        // The shot leaves at ProjectilePower, checked to 3 decimals.
        Assert.Equal(cannon.ProjectilePower, speed, 3);
        var toEnemy = knight.transform.position - cannon.transform.position;
        // Zeroing y compares headings on the ground only. The cannon must turn within FrontAngle
        // of the knight while its forward stays level.
        toEnemy.y = 0;
        Assert.InRange(Vector3.Angle(toEnemy, cannon.transform.forward), 0, cannon.FrontAngle);
        Assert.Equal(0, cannon.transform.forward.y, 4);

        // With the crew drained of hp, the cannon must not fire again in the next 10 seconds.
        crew.UnitBase.Health.DrainHp();
        var firedBefore = fired;
        game.Run("wait 10");
        Assert.Equal(firedBefore, fired);
    }

    [Fact]
    public void ProximityBombLightsExplodesAndKillsItsOwnUnit()
    {
        var game = Game.CustomBattle();
        var exploder = game.Place(UnitTypeEnum.Exploder, 0, -5);
        var knight = game.Place(UnitTypeEnum.Knight, 0, 5);
        var bomb = Game.Find<ProximityBombScript>();
        game.Run("click StartBattleButton");
        // Waits up to 100 steps of 0.1 second, 10 seconds in all, for the bomb's flare to turn on.
        for (var i = 0; i < 100 && !bomb.FlareTransform.gameObject.activeSelf; i++)
            game.Run("wait 0.1");
        Assert.True(bomb.FlareTransform.gameObject.activeSelf);
        game.Run("wait 1.5");
        // The comparison uses ==, so a destroyed bomb counts as null.
        Assert.True(bomb == null);
        Assert.False(exploder.UnitBase.IsAlive);
        Assert.True(knight.UnitBase.Health.Hp < 300);
        // The blast must also push the knight's weapon, which now has some velocity.
        Assert.NotEqual(Vector3.zero, knight.GetComponentInChildren<WeaponScript>().Rigidbody.velocity);
    }

    [Fact]
    public void TappedUnitShowsItsHealthAndPartsInBattle()
    {
        var game = Game.CustomBattle();
        game.Place(UnitTypeEnum.Knight, 0, -14);
        var archer = game.Place(UnitTypeEnum.Archer, 0, 14);
        Assert.Contains("text SelectUnitText", game.Run("click StartBattleButton", "show"));
        // Tapping the archer's spot at 0 14 selects it in place of the prompt text.
        var screen = game.Run("tap 0 14", "show");
        Assert.Contains("text UnitTitleText: Archer", screen);
        Assert.Contains("text UnitHpText: Total Hp : 200", screen);
        Assert.Contains("image PartHead: 0 1 0 1", screen);
        Assert.Contains("text PartHealthText: Head : 40 / 40", game.Run("click PartHead", "show"));

        // A 45 hit on the 40 hp head takes the total from 200 to 155 and the head to -5 / 40, and
        // the head's image changes from 0 1 0 1 to 0 0 0 1.
        archer.UnitBase.RagdollManager.Head.Hit(45);
        screen = game.Show();
        Assert.Contains("text UnitHpText: Total Hp : 155", screen);
        Assert.Contains("image PartHead: 0 0 0 1", screen);
        Assert.Contains("text PartHealthText: Head : -5 / 40", screen);
        // The status toggle hides the part list and shows it again.
        Assert.DoesNotContain("PartHead", game.Run("click StatusToggle", "show"));
        Assert.Contains("PartHead", game.Run("click StatusToggle", "show"));
        // A tap at 10 0, where no unit stands, clears the selection.
        Assert.Contains("text SelectUnitText", game.Run("tap 10 0", "show"));
    }

    [Fact]
    public void TimeStepsMoveOneAtATimeAndPauseToggles()
    {
        var game = new Game("Level1");
        game.Place(UnitTypeEnum.Knight, 0, -8);
        game.Run("click StartBattleButton");
        // At the normal speed of 1.00, speeding up is already disabled.
        Assert.False(Game.Find<Button>("SpeedUpButton").interactable);
        Assert.Contains("text SpeedText: Time .50", game.Run("click SpeedDownButton", "click SpeedDownButton", "show"));
        Assert.Equal(0.5f, Time.timeScale);
        // The fixed step follows the time scale: 0.01 at half speed.
        Assert.Equal(0.01f, Time.fixedDeltaTime, 5);
        Assert.Contains("text SpeedText: Pause", game.Run("click PlayPauseButton", "show"));
        Assert.Equal(0, Time.timeScale);
        // Resuming from pause shows Time 1.00, not the .50 set before the pause.
        Assert.Contains("text SpeedText: Time 1.00", game.Run("click PlayPauseButton", "show"));
        // Five steps down from 1.00 reach Pause, which disables further slowing and enables
        // speeding up.
        Assert.Contains("text SpeedText: Pause", game.Run("click SpeedDownButton", "click SpeedDownButton", "click SpeedDownButton", "click SpeedDownButton", "click SpeedDownButton", "show"));
        Assert.False(Game.Find<Button>("SpeedDownButton").interactable);
        Assert.True(Game.Find<Button>("SpeedUpButton").interactable);
    }
}

public class SceneJobTests
{
    [Fact]
    public void CameraMovesWithHeldButtonsOrJoysticksInsideItsBounds()
    {
        var game = new Game("Level1");
        // The camera starts at 0 20 -28. Holding MoveForward for one second brings it to z -22.90,
        // a move of 5.1 units.
        Assert.Contains("camera at 0 20 -28 angles 40 0 0", game.Show());
        var screen = game.Run("hold MoveForward", "wait 1", "show");
        Assert.Contains("image MoveForward: 0.50 0.50 1 1", screen);
        Assert.Contains("camera at 0 20 -22.90 angles 40 0 0", screen);
        // After 20 more seconds of holding, it stops at z 30.
        Assert.Contains("camera at 0 20 30 ", game.Run("wait 20", "show"));
        // The button's image reads 0.50 0.50 1 1 while held and 1 1 1 1 once released.
        Assert.Contains("image MoveForward: 1 1 1 1", game.Run("release MoveForward", "show"));

        // Holding the look stick down for 2 seconds raises the first angle from 40 to 80.
        Assert.Contains("angles 80", game.Run("stick LookJoystick 0 -1", "wait 2", "show"));
        var label = Game.Find<GuiSnapToObject>();
        var onScreen = Camera.main.WorldToScreenPoint(label.SnapTo.position);
        // The label must sit on the camera's screen point of its target, to 2 decimals.
        Assert.Equal(onScreen.x, label.transform.position.x, 2);
        Assert.Equal(onScreen.y, label.transform.position.y, 2);
    }

    [Fact]
    public void WalkerStandsAwayFromThePlanetAndDriverWalksToItsTarget()
    {
        var game = new Game("Sandbox");
        var screen = game.Run("wait 0.5", "show");
        // The up shown is the position 3 4 0 divided by its length 5. The driver's move of 0.71 0
        // 0.71 is a unit diagonal.
        Assert.Contains("walker at 3 4 0 up 0.60 0.80 0", screen);
        Assert.Contains("driver at 20 0 0 move 0.71 0 0.71 action 0", screen);
        var walker = Game.Find<Transform>("Walker");
        var away = (walker.position - Game.Find<Transform>("Planet").position).normalized;
        Assert.InRange(Vector3.Angle(Game.Find<PlayerMachine>().up, away), 0, 0.5f);
        var toCamera = Camera.main.transform.position - walker.position;
        // The camera sits 2 units out along the walker's up.
        Assert.Equal(2, Vector3.Dot(toCamera, walker.up), 2);
        var forward = Camera.main.transform.forward;
        Input.mousePosition += new Vector3(0, 100, 0);
        game.Run("wait 0.1");
        // Moving the mouse up by 100 pixels turns the camera's view by about 10 degrees.
        Assert.InRange(Vector3.Angle(forward, Camera.main.transform.forward), 9, 11);

        var driver = Game.Find<TabsAIMelee>();
        // At 0.4 short of its target, the driver stops and takes no action.
        driver.transform.position = driver.MoveTarget.position - new Vector3(0, 0, 0.4f);
        game.Run("wait 0.1");
        Assert.Equal(Vector3.zero, driver.state.move);
        Assert.Equal(0, driver.state.actionIndex);
        // Stopped, it stays stopped out to 0.75, where the target is in front: it attacks.
        driver.transform.position = driver.MoveTarget.position - new Vector3(0, 0, 0.7f);
        game.Run("wait 0.1");
        Assert.Equal(Vector3.zero, driver.state.move);
        Assert.Equal(1, driver.state.actionIndex);

        var prop = Game.Find<Rigidbody>("Prop");
        prop.mass = 10;
        Game.Find<RootMotion.Dynamics.PropRoot>().currentProp = null;
        game.Run("wait 0.1");
        // Clearing currentProp sets the prop's mass back to 3, replacing the 10 set here.
        Assert.Equal(3, prop.mass);
    }

    [Fact]
    public void SceneHelpersSpawnBlinkRewindAndCache()
    {
        var game = new Game("Level1");
        game.Run("wait 4");
        var box = Game.Find<Renderer>("Clouds").bounds;
        var clouds = Object.FindObjectsOfType<PrefabScaler>();
        Assert.NotEmpty(clouds);
        // Every spawned cloud is scaled to 3 1 2 and lies inside the Clouds renderer's box,
        // allowing a margin of 0.001.
        Assert.All(clouds, x => Assert.Equal(new Vector3(3, 1, 2), x.transform.localScale));
        Assert.All(clouds, x => Assert.True(box.min.Less(x.transform.position + Vector3.one * 0.001f) && box.max.Greater(x.transform.position - Vector3.one * 0.001f)));
        var lost = Object.Instantiate(Prefabs.Cloud, new Vector3(0, 0, -100), Quaternion.identity);
        game.Run("wait 1.5");
        // A cloud put at z -100 is destroyed within 1.5 seconds; the == check counts a destroyed
        // object as null.
        Assert.True(lost == null);

        var blinker = Game.Find<CanvasGroupBlinker>();
        // Forty samples over 4 seconds must reach a low alpha between 0.2 and 0.35 and a high one
        // between 0.85 and 1.
        var alphas = Enumerable.Range(0, 40).Select(x => { game.Run("wait 0.1"); return blinker.CanvasGroup.alpha; }).ToList();
        Assert.InRange(alphas.Min(), 0.2f, 0.35f);
        Assert.InRange(alphas.Max(), 0.85f, 1);
        Assert.Same(Game.Find<GameManager>(), ScriptManager.GetSingletonScript<GameManager>());
        var managers = Game.Find<GameManager>().transform;
        Assert.Same(managers, ScriptManager.GetComponentSelf<Transform>(managers));
        Assert.NotNull(ScriptManager.GetComponentSelf<GameManager>(managers));
        // Each of the three lookups finds exactly one match on the managers object.
        Assert.Single(ScriptManager.GetComponentsSelf<Transform>(managers));
        Assert.Single(ScriptManager.GetComponentsSelf<GameManager>(managers));
        Assert.Single(ScriptManager.GetComponentsSelfChildren<GameManager>(managers));
        // Level1 has exactly one side-2 unit.
        Assert.Equal(2, Game.Units(2).Single().Side);

        game.Run("load MainScene");
        // Loading MainScene sets the frame rate to 60 and the drag threshold to 13.
        Assert.Equal(60, Application.targetFrameRate);
        Assert.Equal(13, UnityEngine.EventSystems.EventSystem.current.pixelDragThreshold);
        game.Run("click LevelSelectButton", "wait 0.1");
        // Opening level select puts the scrollbar at 1.
        Assert.Equal(1, Game.Find<Scrollbar>().value);
    }
}
