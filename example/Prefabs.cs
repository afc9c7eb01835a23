/*
 * Creates the game's assets once, in code, before any scene is built: sprites and clips, the level
 * entry, the cloud, effect and projectile prefabs, the unit prefabs, and the unit configurations
 * with their prices. BuildAll makes projectiles first so the ranged units can reference them. Body
 * then gives every unit the same ragdoll, and the unit-specific helpers add controllers and
 * weapons on top of it. Results land in the public static fields and dictionaries, which Scenes
 * reads while laying out a scene. Units and Prices are filled for the same eight unit types.
 */
using System.Collections.Generic;
using System.Linq;
using RootMotion.Dynamics;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The game's assets, built once in code: unit prefabs with their ragdoll bodies, projectiles, effects,
/// the level entry and cloud prefabs, and the unit configuration data. Art is blank placeholders.
/// </summary>
public static class Prefabs
{
    /// <summary>
    /// Prefab root per unit type. For the cannon this is the root holding both crew and barrel, not
    /// the crew body.
    /// </summary>
    public static readonly Dictionary<UnitTypeEnum, Transform> Units = new Dictionary<UnitTypeEnum, Transform>();
    /// <summary>
    /// Deployment price per unit type, kept apart from the configuration entries and filled by
    /// Configure.
    /// </summary>
    public static readonly Dictionary<UnitTypeEnum, int> Prices = new Dictionary<UnitTypeEnum, int>();
    /// <summary>
    /// Doubles as the built flag. It is assigned near the end of BuildAll, so Build skips
    /// rebuilding only once the steps before it have finished.
    /// </summary>
    public static UnitConfigurationListSO Configurations;
    public static LevelEntryUI LevelEntry;
    public static Transform Cloud;
    public static Transform Explosion;
    public static Sprite LockedSprite, UnlockedSprite, OnSprite, OffSprite, PlaySprite, PauseSprite;
    public static AudioClip DeploymentClip, BattleClip;

    public static void Build()
    {
        if (Configurations != null)
            return;
        EnginePlayer.BuildAssets(BuildAll);
    }

    public static GameObject Obj(string name, Transform parent = null, Vector3 localPosition = default(Vector3))
    {
        var gameObject = new GameObject(name);
        // Passing false keeps the new object's local values, so localPosition is relative to the
        // parent, or to the world when parent is null.
        gameObject.transform.SetParent(parent, false);
        gameObject.transform.localPosition = localPosition;
        return gameObject;
    }

    /// <summary>
    /// Object here is UnityEngine.Object. The new() constraint lets the asset be created directly
    /// and just named.
    /// </summary>
    static T Named<T>(string name) where T : Object, new()
    {
        return new T { name = name };
    }

    static void BuildAll()
    {
        LockedSprite = Named<Sprite>("Locked");
        UnlockedSprite = Named<Sprite>("Unlocked");
        OnSprite = Named<Sprite>("On");
        OffSprite = Named<Sprite>("Off");
        PlaySprite = Named<Sprite>("Play");
        PauseSprite = Named<Sprite>("Pause");
        DeploymentClip = Named<AudioClip>("DeploymentClip");
        BattleClip = Named<AudioClip>("BattleClip");

        var levelEntry = new GameObject("LevelEntry", typeof(RectTransform));
        // The entry object's own Image is handed to LevelEntryUI as LockedImage, together with
        // both sprites. Its child "Number" carries a Text.
        LevelEntry = levelEntry.AddComponent<LevelEntryUI>();
        LevelEntry.LockedImage = levelEntry.AddComponent<Image>();
        LevelEntry.LockedSprite = LockedSprite;
        LevelEntry.UnlockedSprite = UnlockedSprite;
        var number = new GameObject("Number", typeof(RectTransform), typeof(Text));
        number.transform.SetParent(levelEntry.transform, false);

        var cloud = Obj("Cloud");
        cloud.AddComponent<Renderer>();
        cloud.AddComponent<PrefabScaler>().Scale = new Vector3(3, 1, 2);
        cloud.AddComponent<SelfDestroyDecorator>().DestroyCheckOffSet = 1;
        Cloud = cloud.transform;

        Explosion = Effect("Explosion");
        // Projectile takes name, collider size, damage and gravity in that order. Arrows are 0.05
        // by 0.05 by 0.7 boxes dealing 30 and falling under gravity; magic bolts are 0.1 cubes
        // dealing 50 that ignore gravity.
        var arrow = Projectile<ProjectileArrow>("Arrow", new Vector3(0.05f, 0.05f, 0.7f), 30, true);
        arrow.CanBePinned = true;
        var bolt = Projectile<ProjectileScript>("Bolt", new Vector3(0.05f, 0.05f, 0.6f), 20, true);
        var magicBolt = Projectile<MagicProjectile>("MagicBolt", Vector3.one * 0.1f, 50, false);
        magicBolt.Speed = 8;
        magicBolt.ProjectileLifeTime = 3;
        magicBolt.HitImpactPrefab = Effect("Impact");
        var chicken = Projectile<ChickenProjectile>("Chicken", Vector3.one * 0.4f, 40, false);
        chicken.Speed = 20;
        chicken.JumpForce = 300;
        chicken.FrontAngle = 45;
        chicken.DieSplat = Effect("Splat");
        chicken.Rigidbody.drag = 1;
        var bomb = Projectile<ExplodingProjectile>("Bomb", Vector3.one * 0.3f, 80, true);
        bomb.InitExplodeOnContact = true;
        bomb.ExplosionDelay = 0.6f;
        bomb.ExplosionRange = 4;
        // The bomb explodes through an Exploder on the same object using the shared Explosion
        // effect. The carried bomb below and the crate in battle scenes use the same effect.
        bomb.gameObject.AddComponent<Exploder>().ExplosionPrefab = Explosion;
        var shell = Projectile<ProjectileScript>("Shell", Vector3.one * 0.3f, 120, true);

        // A null parent makes the knight a top-level unit, so Body gives it a UnitDeploymentMark.
        var knight = Body("Knight", UnitTypeEnum.Knight, null);
        var melee = knight.AddComponent<MeleeController>();
        melee.Range = 1.2f;
        melee.AttackAndMoveRange = 4;
        melee.MoveSpeed = 1.5f;
        melee.RotationSpeed = 3;
        // Must come after Body, since the sword looks up the right hand by name.
        Sword(knight);
        Units[UnitTypeEnum.Knight] = knight.transform;

        // Ranged takes range, projectile power, reload time, spread and fire delay in that order.
        // The archer gets range 12, power 30, reload 2, spread 1 and no delay.
        Ranged("Archer", UnitTypeEnum.Archer, arrow.transform, 12, 30, 2, 1, 0);
        var crossbowMan = Ranged("CrossbowMan", UnitTypeEnum.CrossbowMan, bolt.transform, 10, 25, 3, 2, 0);
        // The crossbow man also gets a thrower. It shares the controller's FireMark, releases
        // three bolts with fire angles from -6 to 6, and is assigned back to the controller.
        var thrower = crossbowMan.gameObject.AddComponent<ProjectileThrower>();
        thrower.FireMark = crossbowMan.FireMark;
        thrower.ProjectilePrefab = bolt.transform;
        thrower.ProjectileCount = 3;
        thrower.MinFireAngle = -6;
        thrower.MaxFireAngle = 6;
        crossbowMan.ProjectileThrower = thrower;
        // The wizard's projectile power is 0 and it waits 0.5 before firing. Its magic bolt
        // carries its own speed of 8.
        Ranged("Wizard", UnitTypeEnum.Wizard, magicBolt.transform, 10, 0, 3, 0, 0.5f);
        Ranged("ChickenMan", UnitTypeEnum.ChickenMan, chicken.transform, 10, 3, 4, 0, 0);
        Ranged("BombThrower", UnitTypeEnum.BombThrower, bomb.transform, 10, 18, 4, 2, 0);

        // The exploder moves with a MeleeController but gets no weapon. The only damage set here
        // is the carried bomb's 150, which equals the damage in its configuration.
        var exploder = Body("Exploder", UnitTypeEnum.Exploder, null);
        var walker = exploder.AddComponent<MeleeController>();
        walker.Range = 1.5f;
        walker.MoveSpeed = 2;
        walker.RotationSpeed = 3;
        // The carried bomb sits 1.2 above and 0.3 behind the unit root and holds both the Exploder
        // and the proximity trigger. Its Flare child starts inactive.
        var bombCarried = Obj("CarriedBomb", exploder.transform, new Vector3(0, 1.2f, -0.3f));
        bombCarried.AddComponent<Exploder>().ExplosionPrefab = Explosion;
        var proximityBomb = bombCarried.AddComponent<ProximityBombScript>();
        proximityBomb.Range = 3;
        proximityBomb.Damage = 150;
        proximityBomb.TriggerDelay = 1;
        proximityBomb.FlareTransform = Obj("Flare", bombCarried.transform).transform;
        proximityBomb.FlareTransform.gameObject.SetActive(false);
        Units[UnitTypeEnum.Exploder] = exploder.transform;

        Cannon(shell.transform);

        // Must exist before the Configure calls below, which append entries to it.
        Configurations = ScriptableObject.CreateInstance<UnitConfigurationListSO>();
        Configure(UnitTypeEnum.Knight, "Knight", 100, 40, 1.5f, 300, 60, 0, 1);
        Configure(UnitTypeEnum.Archer, "Archer", 120, 30, 1.2f, 200, 40, 12, 1);
        Configure(UnitTypeEnum.CrossbowMan, "Crossbow Man", 150, 20, 1.2f, 200, 40, 10, 2);
        Configure(UnitTypeEnum.Wizard, "Wizard", 200, 50, 1.2f, 180, 40, 10, 3);
        Configure(UnitTypeEnum.ChickenMan, "Chicken Man", 150, 40, 1.2f, 200, 40, 10, 4);
        Configure(UnitTypeEnum.BombThrower, "Bomb Thrower", 180, 80, 1.2f, 200, 40, 10, 5);
        Configure(UnitTypeEnum.Exploder, "Exploder", 120, 150, 2, 150, 30, 0, 6);
        Configure(UnitTypeEnum.Cannon, "Cannon", 300, 120, 1.5f, 250, 50, 25, 8);
    }

    /// <summary>
    /// Arguments after the name are price, damage, speed, total health, health per part, range and
    /// the first level the unit is available from. The price goes to Prices and the rest to a new
    /// entry appended to Configurations. Calling it twice for one type appends a second entry but
    /// overwrites the price.
    /// </summary>
    static void Configure(UnitTypeEnum type, string name, int price, int damage, float speed, int totalHealth, int healthPerPart, float range, int availableFromLevel)
    {
        var entry = ScriptableObject.CreateInstance<UnitConfigurationEntrySO>();
        entry.UnitType = type;
        entry.Name = name;
        entry.Damage = damage;
        entry.Speed = speed;
        entry.TotalHealth = totalHealth;
        entry.HealthPerPart = healthPerPart;
        entry.Range = range;
        entry.AvailableFromLevel = availableFromLevel;
        Configurations.UnitsConfigurations.Add(entry);
        Prices[type] = price;
    }

    static Transform Effect(string name)
    {
        // Effects are bare objects with a ParticleSystem; they serve as prefabs for the explosion,
        // impact and splat.
        var effect = Obj(name);
        effect.AddComponent<ParticleSystem>();
        return effect.transform;
    }

    /// <summary>
    /// T must derive from ProjectileScript so Damage can be set here. Callers set the type-specific
    /// fields on the returned script.
    /// </summary>
    static T Projectile<T>(string name, Vector3 size, int damage, bool useGravity) where T : ProjectileScript
    {
        var projectile = Obj(name);
        projectile.AddComponent<Rigidbody>().useGravity = useGravity;
        projectile.AddComponent<BoxCollider>().size = size;
        var script = projectile.AddComponent<T>();
        script.Damage = damage;
        return script;
    }

    /// <summary>
    /// A unit with a ragdoll body: parts named as RagdollManager matches them, each with a box, a
    /// kinematic body and a joint to the part it hangs from, under a PuppetMaster.
    /// </summary>
    static GameObject Body(string name, UnitTypeEnum type, Transform parent)
    {
        var root = Obj(name, parent);
        root.AddComponent<UnitBase>().UnitType = type;
        root.AddComponent<UnitMark>();
        root.AddComponent<Health>();
        if (parent == null)
            root.AddComponent<UnitDeploymentMark>();
        var characterController = root.AddComponent<CharacterController>();
        characterController.center = new Vector3(0, 1, 0);
        characterController.radius = 0.25f;
        root.AddComponent<Animator>();
        root.AddComponent<TabsAnimationController>();

        var puppet = Obj("Puppet", root.transform);
        var puppetMaster = puppet.AddComponent<PuppetMaster>();
        puppet.AddComponent<RagdollManager>();
        puppet.AddComponent<PuppetMasterConfigurator>();
        // Each part is a name, its parent part's name, a position relative to Puppet and a box
        // size. Parents must come before their children, because each joint looks up its parent's
        // body in the dictionary by name; a child listed first would throw KeyNotFoundException.
        var parts = new List<object[]>
        {
            new object[] { "Pelvis", null, new Vector3(0, 1, 0), new Vector3(0.35f, 0.2f, 0.2f) },
            new object[] { "Spine", "Pelvis", new Vector3(0, 1.35f, 0), new Vector3(0.4f, 0.5f, 0.25f) },
            new object[] { "Head", "Spine", new Vector3(0, 1.8f, 0), new Vector3(0.25f, 0.25f, 0.25f) }
        };
        foreach (var side in new[] { "L", "R" })
        {
            // x mirrors the limbs: the left upper arm sits at (-0.3, 1.4, 0) and the right at
            // (0.3, 1.4, 0). Three core parts plus six per side give fifteen parts.
            var x = side == "L" ? -1 : 1;
            var prefix = "B_" + side + "_";
            parts.Add(new object[] { prefix + "UpperArm", "Spine", new Vector3(0.3f * x, 1.4f, 0), new Vector3(0.12f, 0.3f, 0.12f) });
            parts.Add(new object[] { prefix + "Forearm", prefix + "UpperArm", new Vector3(0.3f * x, 1.1f, 0), new Vector3(0.1f, 0.3f, 0.1f) });
            parts.Add(new object[] { prefix + "Hand", prefix + "Forearm", new Vector3(0.3f * x, 0.9f, 0), new Vector3(0.1f, 0.1f, 0.1f) });
            parts.Add(new object[] { prefix + "Thigh", "Pelvis", new Vector3(0.1f * x, 0.7f, 0), new Vector3(0.15f, 0.4f, 0.15f) });
            parts.Add(new object[] { prefix + "Calf", prefix + "Thigh", new Vector3(0.1f * x, 0.3f, 0), new Vector3(0.12f, 0.4f, 0.12f) });
            parts.Add(new object[] { prefix + "Foot", prefix + "Calf", new Vector3(0.1f * x, 0.05f, 0.1f), new Vector3(0.1f, 0.1f, 0.3f) });
        }
        var bodies = new Dictionary<string, Rigidbody>();
        var muscles = new List<Muscle>();
        foreach (var part in parts)
        {
            var partObject = Obj((string)part[0], puppet.transform, (Vector3)part[2]);
            partObject.AddComponent<BoxCollider>().size = (Vector3)part[3];
            var body = partObject.AddComponent<Rigidbody>();
            // Every part body is kinematic as built.
            body.isKinematic = true;
            var joint = partObject.AddComponent<ConfigurableJoint>();
            // Pelvis, the only part without a parent, gets a joint with no connected body.
            joint.connectedBody = part[1] == null ? null : bodies[(string)part[1]];
            partObject.AddComponent<JointBreakBroadcaster>();
            bodies[partObject.name] = body;
            // There is one muscle per part, in list order, so the muscle array lines up with the
            // parts list.
            muscles.Add(new Muscle { joint = joint });
        }
        puppetMaster.muscles = muscles.ToArray();
        return root;
    }

    static Transform Part(GameObject unit, string name)
    {
        // Searches inactive children too. First throws when no part has that name.
        return unit.GetComponentsInChildren<Transform>(true).First(x => x.name == name);
    }

    static void Sword(GameObject unit)
    {
        var hand = Part(unit, "B_R_Hand");
        // The sword is a child of the unit root, not of the hand. It starts at the hand's local
        // position, which equals the hand's place under the root because Puppet sits at the root's
        // origin.
        var sword = Obj("Sword", unit.transform, hand.localPosition);
        var collider = sword.AddComponent<BoxCollider>();
        // A centre of 0.75 with a length of 1.5 makes the box run from the hand to 1.5 ahead of
        // it.
        collider.center = new Vector3(0, 0, 0.75f);
        collider.size = new Vector3(0.3f, 0.3f, 1.5f);
        sword.AddComponent<Rigidbody>().useGravity = false;
        var weapon = sword.AddComponent<WeaponScript>();
        weapon.ConnectedRagdollElement = hand;
        // Equal to the 40 damage in the knight's configuration.
        weapon.Damage = 40;
        sword.AddComponent<WeaponPin>().PinTo = hand;
        // The attack clip: a short swing of the weapon hand, back and out again.
        var swing = Named<AnimationClip>("Attack1Trigger");
        swing.path = hand.name;
        swing.offset = new Vector3(0, 0, -0.8f);
        swing.length = 0.6f;
        unit.GetComponent<Animator>().clips.Add(swing);
    }

    static RangedController Ranged(string name, UnitTypeEnum type, Transform projectile, float range, float power, float reloadTime, float spread, float fireDelay)
    {
        var unit = Body(name, type, null);
        var controller = unit.AddComponent<RangedController>();
        controller.Animator = unit.GetComponent<Animator>();
        // The fire mark sits 1.4 up and 0.5 forward of the root, just above the spine part at
        // 1.35.
        controller.FireMark = Obj("FireMark", unit.transform, new Vector3(0, 1.4f, 0.5f)).transform;
        controller.ProjectilePrefab = projectile;
        controller.Range = range;
        controller.ProjectilePower = power;
        controller.ReloadTime = reloadTime;
        controller.Spread = spread;
        controller.FireDelay = fireDelay;
        // Every ranged unit shares move speed 1.2 and rotation speed 3. The 1.2 matches the speed
        // in their configurations.
        controller.MoveSpeed = 1.2f;
        controller.RotationSpeed = 3;
        Units[type] = unit.transform;
        return controller;
    }

    /// <summary>
    /// The cannon and its crew: the crew walks to the place mark behind the barrel.
    /// </summary>
    static void Cannon(Transform shell)
    {
        var root = Obj("Cannon");
        root.AddComponent<UnitDeploymentMark>();
        // The crew is built with the cannon root as parent, so Body gives it no deployment mark;
        // the root carries one instead. The crew starts 1.5 to the side and 2 behind.
        var crew = Body("Crew", UnitTypeEnum.Cannon, root.transform);
        crew.transform.localPosition = new Vector3(1.5f, 0, -2);
        var crewController = crew.AddComponent<CrewUnitController>();
        crewController.MoveSpeed = 1.5f;
        crewController.RotationSpeed = 3;
        var barrel = Obj("Barrel", root.transform);
        var collider = barrel.AddComponent<BoxCollider>();
        collider.center = new Vector3(0, 0.4f, 0);
        collider.size = new Vector3(1, 0.8f, 2);
        var cannon = barrel.AddComponent<CannonScript>();
        // The cannon is tied to the crew's UnitMark. UnitPlaceMark, 1.5 behind the barrel, is the
        // crew's place mark.
        cannon.ConnectedUnit = crew.GetComponent<UnitMark>();
        cannon.FireMark = Obj("FireMark", barrel.transform, new Vector3(0, 0.8f, 1.2f)).transform;
        // Under Unity's rotation convention a negative x angle tilts the forward axis upward, so
        // shells leave raised by 8.
        cannon.FireMark.localEulerAngles = new Vector3(-8, 0, 0);
        cannon.UnitPlaceMark = Obj("UnitPlaceMark", barrel.transform, new Vector3(0, 0, -1.5f)).transform;
        cannon.ProjectilePrefab = shell;
        cannon.RotationSpeed = 30;
        cannon.RealoadTime = 4;
        cannon.ProjectilePower = 30;
        cannon.Spread = 3;
        cannon.FireDelay = 0.5f;
        Units[UnitTypeEnum.Cannon] = root.transform;
    }
}
