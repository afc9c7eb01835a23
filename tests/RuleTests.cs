/*
 * Game-rule tests that each build a fresh Game harness, drive it with text commands passed to Run
 * or Show (click, wait, load, show), and assert on the screen text or on component state. Save
 * data, deployment, health, weapons, projectiles and explosions are each checked in their own
 * class. The storage tests call new Game() before they touch the static GameStorageManager and
 * PlayerPrefs, and they expect that call to leave no unlocked levels behind. The battle tests
 * start from Game.CustomBattle, place units with Place or Deploy, and then wait so physics and
 * deferred destroys can run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Levels;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The rules the jobs rest on, each part's cases together.
/// </summary>
public class StorageRules
{
    /// <summary>
    /// Both an unparseable string and valid JSON holding a single entry are expected to be replaced
    /// by the full list of levels 0 to 51, all locked.
    /// </summary>
    [Fact]
    public void BadOrMissingDataBecomesFiftyTwoLockedLevels()
    {
        new Game();
        foreach (var stored in new[] { "not json", "[{\"IsUnlocked\":true,\"Number\":3}]" })
        {
            PlayerPrefs.SetString(Consts.PlayerPrefs.LevelsKey, stored);
            // The levels are read again after each SetString, so each stored string is parsed on
            // its own.
            Assert.Equal(52, GameStorageManager.AllLevelsModels.Count(x => !x.IsUnlocked));
            Assert.Equal(Enumerable.Range(0, 52), GameStorageManager.AllLevelsModels.Select(x => x.Number));
        }
        // Reading a bad value writes the rebuilt list back, so the stored string now ends with
        // level 51.
        Assert.Contains("\"Number\":51", PlayerPrefs.GetString(Consts.PlayerPrefs.LevelsKey));
    }

    /// <summary>
    /// Unlocking 7 and then 3 leaves 7 as the maximum, so a lower unlock never lowers it, and 52
    /// lies past the last level (51) and is ignored. Only the levels actually named become
    /// unlocked: 4 stays locked even though 7 is open.
    /// </summary>
    [Fact]
    public void UnlockingRaisesTheHighestUnlockedLevelOnly()
    {
        new Game();
        Assert.Equal(0, GameStorageManager.MaxUnlockedLevel());
        GameStorageManager.UnlockLevel(7);
        GameStorageManager.UnlockLevel(3);
        GameStorageManager.UnlockLevel(52);
        Assert.Equal(7, GameStorageManager.MaxUnlockedLevel());
        Assert.True(GameStorageManager.IsLevelUnlocked(3));
        Assert.False(GameStorageManager.IsLevelUnlocked(4));
        Assert.False(GameStorageManager.IsLevelUnlocked(52));
    }

    /// <summary>
    /// With at most level 8 open, the custom battle button leaves the player on MainScene. A scene
    /// named LevelN reports N, and any other scene reports -1.
    /// </summary>
    [Fact]
    public void CustomBattleNeedsLevelTenAndLevelNamesGiveTheirNumber()
    {
        var game = new Game();
        GameStorageManager.UnlockLevel(8);
        Assert.Contains("scene MainScene", game.Run("click CustomBattleButton", "show"));
        game.Run("load Level12");
        Assert.Equal(12, LevelInfo.GetCurrentLevel());
        game.Run("load Sandbox");
        Assert.Equal(-1, LevelInfo.GetCurrentLevel());
    }
}

public class DeploymentRules
{
    /// <summary>
    /// Selects the unit type by clicking its button, then places at ground level. Nothing is
    /// returned, so a refused placement shows up only in MessageText.
    /// </summary>
    static void Deploy(Game game, UnitTypeEnum type, float x, float z)
    {
        game.Run("click " + type);
        Game.Find<UnitDeploymentManager>().TryExecuteCommand(new Vector3(x, 0, z), Game.Find<Transform>("Ground"));
    }

    /// <summary>
    /// Blue (Cash1) and red (Cash2) each start with 1500 cash and 10 unit slots. Five blue cannons
    /// at z = -6 spend enough that a knight no longer fits. Ten red knights at x = -9, -7, …, 9
    /// cost 1000, which leaves 500 cash and 0 slots, so an eleventh knight is refused. Red units
    /// face a yaw of 180.
    /// </summary>
    [Fact]
    public void CashAndSlotsLimitPlacementAndDeleteAllResetsBothSides()
    {
        var game = Game.CustomBattle();
        Assert.Contains("text Cash2Text: Cash : 1500", game.Show());
        for (var i = 0; i < 5; i++)
            Deploy(game, UnitTypeEnum.Cannon, 4 * i - 8, -6);
        Deploy(game, UnitTypeEnum.Knight, 0, -12);
        Assert.Contains("text MessageText: Not enought cash !", game.Show());
        for (var i = 0; i < 10; i++)
            Deploy(game, UnitTypeEnum.Knight, 2 * i - 9, 8);
        Deploy(game, UnitTypeEnum.Knight, 0, 12);
        var screen = game.Show();
        Assert.Contains("text MessageText: Unit limit exceded !", screen);
        Assert.Contains("text Cash2Text: Cash : 500", screen);
        Assert.Contains("text UnitsLeft2Text: Units left : 0", screen);
        var red = Game.Units(2);
        Assert.Equal(10, red.Length);
        Assert.All(red, x => Assert.Equal(180, x.transform.eulerAngles.y, 2));

        // The short wait lets the deleted units actually disappear before the marks are counted
        // and both sides are checked for restored cash and slots.
        game.Run("click DeleteAllButton", "wait 0.1");
        Assert.Empty(UnityEngine.Object.FindObjectsOfType<UnitMark>());
        screen = game.Show();
        Assert.Contains("text Cash1Text: Cash : 1500", screen);
        Assert.Contains("text UnitsLeft2Text: Units left : 10", screen);
    }

    /// <summary>
    /// The test expects side 1 in Level1 to hold 600, so spending 601 is refused and changes
    /// nothing. Spending 600 and then adding 100 are the only two changes counted.
    /// </summary>
    [Fact]
    public void CashManagerSpendsOnlyWhatIsLeft()
    {
        new Game("Level1");
        var cash = Game.Find<UnitDeploymentManager>().GetCashManager(1);
        var changes = 0;
        cash.CashLevelChanged += () => changes++;
        cash.SpendCash(601);
        Assert.Equal(600, cash.CashLeft);
        cash.SpendCash(600);
        Assert.False(cash.EnoughtCash(1));
        cash.AddCash(100);
        Assert.Equal(100, cash.CashLeft);
        Assert.Equal(2, changes);
        // One placement, one deletion and another placement leave 5 units left.
        cash.UnitPlaced();
        cash.UnitDeleted();
        cash.UnitPlaced();
        Assert.Equal(5, cash.UnitsLeft);
    }

    /// <summary>
    /// Entries are built by hand with an Image so that both the allowed flag and the grey tint can
    /// be checked.
    /// </summary>
    [Fact]
    public void UnitsUnlockByLevelOneLevelEarlyInTwoSidedBattlesOrWhenForced()
    {
        new Game("Level1");
        var types = new[] { UnitTypeEnum.CrossbowMan, UnitTypeEnum.Wizard, UnitTypeEnum.ChickenMan, UnitTypeEnum.Puncher };
        var entries = types.Select(x =>
        {
            var entry = new GameObject(x.ToString()).AddComponent<UnitEntryUI>();
            entry.gameObject.AddComponent<Image>();
            entry.UnitType = x;
            entry.AllowPlacement = false;
            return entry;
        }).ToList();
        var configuration = Game.Find<LevelConfiguration>();
        Func<bool[]> allowed = () => entries.Select(x => x.AllowPlacement).ToArray();

        // With 2 as the fourth argument, only CrossbowMan opens even though 51 levels are
        // unlocked, and the locked Wizard is tinted grey.
        UnitDeploymentConfigurationHelper.Configure(entries, configuration, Prefabs.Configurations, 2, 51, false);
        Assert.Equal(new[] { true, false, false, false }, allowed());
        Assert.Equal(Color.grey, entries[1].GetComponent<Image>().color);
        configuration.AllowPlaceUnitsBothSides = true;
        // Turning on both-side placement with -1 and 2 also opens Wizard.
        UnitDeploymentConfigurationHelper.Configure(entries, configuration, Prefabs.Configurations, -1, 2, false);
        Assert.Equal(new[] { true, true, false, false }, allowed());
        // With the last flag set, even 0 opens ChickenMan, whose AvialiableFrom is 4, while
        // Puncher stays locked.
        UnitDeploymentConfigurationHelper.Configure(entries, configuration, Prefabs.Configurations, -1, 0, true);
        Assert.Equal(new[] { true, true, true, false }, allowed());
        Assert.Equal(4, entries[2].AvialiableFrom);
    }

    /// <summary>
    /// Start is refused with the blue message first, then the red one, and the battle begins once
    /// each side has a unit.
    /// </summary>
    [Fact]
    public void TwoSidedBattleNeedsBlueThenRed()
    {
        var game = Game.CustomBattle();
        Assert.Contains("Place at least one blue team unit to start battle !", game.Run("click StartBattleButton", "show"));
        game.Place(UnitTypeEnum.Knight, 0, -8);
        Assert.Contains("Place at least one red team unit to start battle !", game.Run("click StartBattleButton", "show"));
        game.Place(UnitTypeEnum.Knight, 0, 8);
        game.Run("click StartBattleButton");
        Assert.Equal(GameStateEnum.Battle, Game.Find<GameManager>().GameState);
    }
}

public class HealthRules
{
    /// <summary>
    /// With StartHp at 100, Hp 50 is not below half but 20 is. Hp 20 is not critical, while 19 is.
    /// The damage that reaches 0 fires HealthBelowZero once. Further damage keeps Hp at 0 without
    /// firing again, but DrainHp sets -1 and fires a second time.
    /// </summary>
    [Fact]
    public void HealthThresholdsAndBelowZeroEvent()
    {
        new Game();
        var health = new GameObject("Unit").AddComponent<Health>();
        var belowZero = 0;
        health.HealthBelowZero += x => belowZero++;
        health.StartHp = 100;
        health.Hp = 50;
        Assert.False(health.IsLessThanHalf);
        health.Hp = 20;
        Assert.True(health.IsLessThanHalf);
        Assert.False(health.IsCritical);
        health.ApplyDamage(1);
        Assert.True(health.IsCritical);
        health.ApplyDamage(19);
        Assert.False(health.Alive);
        health.ApplyDamage(5);
        Assert.Equal(0, health.Hp);
        Assert.Equal(1, belowZero);
        health.DrainHp();
        Assert.Equal(-1, health.Hp);
        Assert.Equal(2, belowZero);
    }

    /// <summary>
    /// A 60 hit leaves the left upper arm intact, but 61 destroys the right one. That disconnects
    /// the forearm and hand below it and drops the sword, which loses its pin and gains gravity.
    /// Both hits, 121 in total, also come off the knight's 300 Hp.
    /// </summary>
    [Fact]
    public void DestroyedUpperArmDisconnectsItsChainAndDropsTheWeapon()
    {
        var game = Game.CustomBattle();
        var knight = game.Place(UnitTypeEnum.Knight, 0, -8);
        var ragdoll = knight.UnitBase.RagdollManager;
        var sword = knight.GetComponentInChildren<WeaponScript>();
        ragdoll.UpperArmL.Hit(60);
        ragdoll.UpperArmR.Hit(61);
        game.Run("wait 0.1");
        Assert.False(ragdoll.UpperArmL.IsDestoyed);
        Assert.True(ragdoll.UpperArmR.IsDestoyed);
        Assert.True(ragdoll.ForeArmR.IsDisconnected && ragdoll.HandR.IsDisconnected);
        Assert.False(ragdoll.ForeArmL.IsDisconnected || ragdoll.Spine.IsDisconnected);
        // Twelve muscles remain, and losing the thigh, calf and foot leaves nine. Every muscle
        // that stays is a connected part.
        Assert.Equal(12, ragdoll.PuppetMaster.muscles.Length);
        Assert.True(sword.Disabled);
        Assert.Null(sword.WeaponPin.PinTo);
        Assert.True(sword.Rigidbody.useGravity);
        Assert.Equal(300 - 121, knight.UnitBase.Health.Hp);

        ragdoll.ThighL.Hit(61);
        game.Run("wait 0.1");
        Assert.True(ragdoll.CalfL.IsDisconnected && ragdoll.FootL.IsDisconnected);
        Assert.Equal(9, ragdoll.PuppetMaster.muscles.Length);
        Assert.All(ragdoll.PuppetMaster.muscles, x => Assert.False(x.transform.GetComponent<ElementHealth>().IsDisconnected));
    }

    /// <summary>
    /// The knight is brought to 0 Hp before the battle starts and must not move during two seconds
    /// of battle.
    /// </summary>
    [Fact]
    public void UnitAtZeroHpStopsMoving()
    {
        var game = Game.CustomBattle();
        var blue = game.Place(UnitTypeEnum.Knight, 0, -10);
        game.Place(UnitTypeEnum.Knight, 0, 10);
        blue.UnitBase.Health.ApplyDamage(300);
        var position = blue.transform.position;
        game.Run("click StartBattleButton", "wait 2");
        Assert.Equal(position, blue.transform.position);
    }
}

public class WeaponRules
{
    /// <summary>
    /// The blade is a child of the blue archer, so it counts as blue's weapon. Each strike touches
    /// the target's head for 0.1 s and then moves away, so the next strike is a new contact.
    /// </summary>
    [Fact]
    public void WeaponHitsEnemiesOnlyOnceASecondUnlessFriendlyFireIsOn()
    {
        var game = Game.CustomBattle();
        var blue = game.Place(UnitTypeEnum.Archer, 0, -8);
        var red = game.Place(UnitTypeEnum.Archer, 0, 8);
        var blade = Prefabs.Obj("Blade", blue.transform, new Vector3(0, 0, -3));
        blade.AddComponent<BoxCollider>();
        blade.AddComponent<Rigidbody>().useGravity = false;
        var weapon = blade.AddComponent<WeaponBase>();
        weapon.Damage = 10;
        Action<UnitMark> strike = target =>
        {
            blade.transform.position = target.UnitBase.RagdollManager.Head.transform.position;
            game.Run("wait 0.1");
            blade.transform.position = new Vector3(0, 0, -20);
            game.Run("wait 0.1");
        };
        // The opening one-second wait comes before any strike.
        game.Run("wait 1");
        strike(blue);
        strike(red);
        strike(red);
        // Blue's own archer keeps 200 Hp, and red's second strike in the same second adds nothing.
        Assert.Equal(200, blue.UnitBase.Health.Hp);
        Assert.Equal(190, red.UnitBase.Health.Hp);
        game.Run("wait 1");
        strike(red);
        Assert.Equal(180, red.UnitBase.Health.Hp);
        // With friendly fire on, the blue archer takes the 10 as well.
        weapon.CanFriendlyFire = true;
        game.Run("wait 1");
        strike(blue);
        Assert.Equal(190, blue.UnitBase.Health.Hp);
    }

    /// <summary>
    /// The slab drops 0.1 every 0.02 s for 30 steps, 3 units in all, passing through both knights.
    /// Each knight loses 10 only once despite the continued contact. The slab is still present 2.5
    /// s later and gone by 3.1 s.
    /// </summary>
    [Fact]
    public void ProjectileDamagesEachUnitOnceAndGoesThreeSecondsAfterContact()
    {
        var game = Game.CustomBattle();
        var red = game.Place(UnitTypeEnum.Knight, 0, 8);
        var other = game.Place(UnitTypeEnum.Knight, 0.5f, 8);
        var projectile = Prefabs.Obj("Slab", null, red.transform.position + new Vector3(0, 3, 0));
        projectile.AddComponent<BoxCollider>().size = new Vector3(2, 0.1f, 2);
        projectile.AddComponent<Rigidbody>().useGravity = false;
        projectile.AddComponent<ProjectileScript>().Damage = 10;
        for (var i = 0; i < 30; i++)
        {
            projectile.transform.position += Vector3.down * 0.1f;
            game.Run("wait 0.02");
        }
        Assert.Equal(290, red.UnitBase.Health.Hp);
        Assert.Equal(290, other.UnitBase.Health.Hp);
        game.Run("wait 2.5");
        Assert.True(projectile);
        game.Run("wait 0.6");
        Assert.False(projectile);
    }
}

public class ProjectileRules
{
    /// <summary>
    /// Fired at an empty target list, the crossbow's burst of three bolts spreads to yaws of -6, -2
    /// and +2 degrees, and the firing has ended within 0.5 s.
    /// </summary>
    [Fact]
    public void ThrowerFansItsBurstAcrossItsAngles()
    {
        var game = Game.CustomBattle();
        var thrower = game.Place(UnitTypeEnum.CrossbowMan, 0, -8).GetComponent<ProjectileThrower>();
        thrower.Fire(new List<Collider>(), 0);
        game.Run("wait 0.5");
        var yaws = UnityEngine.Object.FindObjectsOfType<ProjectileScript>().Select(x => Mathf.RoundToInt(x.transform.eulerAngles.y)).ToList();
        Assert.Equal(new[] { 354, 358, 2 }, yaws);
        Assert.False(thrower.IsFiring);
    }

    /// <summary>
    /// Starting 4 units short of the target, the bolt is about halfway there after 0.25 s. By 0.5 s
    /// it has reached the target, been removed and left an Impact effect.
    /// </summary>
    [Fact]
    public void MagicBoltFliesToItsTargetAndBurstsOnContact()
    {
        var game = Game.CustomBattle();
        var target = Prefabs.Obj("Target", null, new Vector3(0, 1, 4));
        target.AddComponent<BoxCollider>();
        var bolt = UnityEngine.Object.Instantiate(Prefabs.Units[UnitTypeEnum.Wizard].GetComponent<RangedController>().ProjectilePrefab,
            new Vector3(0, 1, 0), Quaternion.identity).GetComponent<MagicProjectile>();
        bolt.AssignTarget(target.transform);
        game.Run("wait 0.25");
        Assert.InRange(bolt.transform.position.z, 1.7f, 2.1f);
        game.Run("wait 0.25");
        Assert.False(bolt);
        Assert.NotNull(Game.Find<ParticleSystem>("Impact(Clone)"));
    }

    /// <summary>
    /// The chicken first runs toward the knight. The loop then waits up to 5 s in 0.1 s steps until
    /// its self-destruct timer exists, by which point it must be within 3 units. 1.6 s later it is
    /// gone and leaves a splat of 20 particles.
    /// </summary>
    [Fact]
    public void ChickenChasesJumpsWhenCloseAndSplats()
    {
        var game = Game.CustomBattle();
        var enemy = game.Place(UnitTypeEnum.Knight, 0, 8);
        var chicken = UnityEngine.Object.Instantiate(Prefabs.Units[UnitTypeEnum.ChickenMan].GetComponent<RangedController>().ProjectilePrefab,
            new Vector3(0, 1, 0), Quaternion.identity).GetComponent<ChickenProjectile>();
        chicken.AssignTarget(enemy.transform);
        game.Run("wait 0.5");
        Assert.True(chicken.transform.position.z > 0.5f);
        Assert.False(chicken.SelfDestructTimer);
        for (var i = 0; i < 50 && !chicken.SelfDestructTimer; i++)
            game.Run("wait 0.1");
        Assert.InRange(Vector3.Distance(chicken.transform.position, enemy.transform.position), 0, 3);
        game.Run("wait 1.6");
        Assert.False(chicken);
        Assert.Equal(20, Game.Find<ParticleSystem>("Splat(Clone)").particleCount);
    }

    /// <summary>
    /// Spawned at height 50 so nothing touches it, the bomb is still whole at 0.5 s and has
    /// exploded and been removed by 0.7 s.
    /// </summary>
    [Fact]
    public void ExplodingProjectileExplodesAfterItsDelay()
    {
        var game = Game.CustomBattle();
        var bomb = UnityEngine.Object.Instantiate(Prefabs.Units[UnitTypeEnum.BombThrower].GetComponent<RangedController>().ProjectilePrefab,
            new Vector3(0, 50, 0), Quaternion.identity).GetComponent<ExplodingProjectile>();
        game.Run("wait 0.5");
        Assert.False(bomb.IsExpoded);
        game.Run("wait 0.2");
        Assert.False(bomb);
        Assert.NotNull(Game.Find<ParticleSystem>("Explosion(Clone)"));
    }
}

/// <summary>
/// Blast damage is expected to reach each unit once, at its nearest part, and to fall off linearly
/// with distance.
/// </summary>
public class ExplosionRules
{
    [Fact]
    public void ExplosionHitsEachUnitOnceAtItsNearestPartWithLinearFalloff()
    {
        var game = Game.CustomBattle();
        var red = game.Place(UnitTypeEnum.Knight, 0, 8);
        var far = game.Place(UnitTypeEnum.Knight, 12, 8);
        // 2.45 from the head, the nearest part: 75.5 damage, cut to 75.
        var head = red.UnitBase.RagdollManager.Head;
        var exploder = Prefabs.Obj("Blast", null, head.transform.position - new Vector3(0, 0, 2.45f)).AddComponent<Exploder>();
        exploder.Explode(10, 100, false, 0, true);
        // The second identical call adds no further damage.
        exploder.Explode(10, 100, false, 0, true);
        Assert.Equal(300 - 75, red.UnitBase.Health.Hp);
        // The head's own health goes below zero, to -15, and the knight 12 away is out of range.
        Assert.Equal(60 - 75, head.Health);
        Assert.Equal(300, far.UnitBase.Health.Hp);
    }

    /// <summary>
    /// A part moved to a height of -20 is destroyed and kills its unit. The crate survives a hit of
    /// exactly 100 but not one more point, and it leaves an explosion effect when it goes.
    /// </summary>
    [Fact]
    public void FalloutDestroysPartsAndBrokenObjectsGoWithTheirEffect()
    {
        var game = Game.CustomBattle();
        var red = game.Place(UnitTypeEnum.Knight, 0, 8);
        red.UnitBase.RagdollManager.Head.transform.position = new Vector3(0, -20, 8);
        game.Run("wait 0.1");
        Assert.True(red.UnitBase.RagdollManager.Head.IsDestoyed);
        Assert.False(red.UnitBase.IsAlive);

        var crate = Game.Find<ElementHealth>("Crate");
        crate.Hit(100);
        game.Run("wait 0.1");
        Assert.True(crate);
        crate.Hit(1);
        game.Run("wait 0.1");
        Assert.False(crate);
        Assert.NotNull(Game.Find<ParticleSystem>("Explosion(Clone)"));
    }
}
