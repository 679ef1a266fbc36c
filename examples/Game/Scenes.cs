/*
 * Registers two scenes in build order, Menu then Game, so Menu gets index 0, which Ability takes
 * as the menu. Each builder makes objects with New, Add, Panel, Box and Bar, wires their public
 * fields, and uses Set for private ones. BuildCanvas is shared by both scenes and fills the static
 * fields that the controls press. BuildGame also makes inactive prefab templates, two mission
 * levels with tracks, and the spawner's item lists that point at those templates.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using LANRIDOR;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds the Menu and Game scenes in code, as the engine would load them from the scene files:
/// every field is set before the scripts' Awake. Sprites and materials are blank placeholders.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// The ground box is put on this layer, and MoveAbility's mask is built from it as 1 &lt;&lt; 8
    /// = 256, so only Ground is hit.
    /// </summary>
    public const int GroundLayer = 8;

    // The loaded scene's objects that the controls press.
    public static GameManager gameManager;
    /// <summary>
    /// BuildCanvas assigns these on every scene build, so they refer to the objects of the scene
    /// built last, and they are null before any build.
    /// </summary>
    public static ShopController shop;
    public static AbilitiesShop abilitiesShop;
    public static SkinsShop skinsShop;

    /// <summary>
    /// Must run before any scene is loaded: indices follow the order of AddScene, so Menu is 0 and
    /// Game is 1.
    /// </summary>
    public static void Register()
    {
        Engine.SetLayerName(GroundLayer, "Ground");
        Engine.AddScene("Menu", BuildMenu);
        Engine.AddScene("Game", BuildGame);
    }

    /// <summary>
    /// Components are added when the object is made; the parent is set before localPosition, so the
    /// position is relative to parent, or to the world when parent is null.
    /// </summary>
    public static GameObject New(string name, Transform parent, Vector3 localPosition, params Type[] components)
    {
        var go = new GameObject(name, components);
        go.transform.parent = parent;
        go.transform.localPosition = localPosition;
        return go;
    }

    public static T Add<T>(string name, Transform parent) where T : Component
    {
        return New(name, parent, Vector3.zero, typeof(RectTransform), typeof(T)).GetComponent<T>();
    }

    public static GameObject Panel(string name, Transform parent)
    {
        return New(name, parent, Vector3.zero, typeof(RectTransform));
    }

    /// <summary>Sets a serialized field that the class keeps private, as a scene file does.</summary>
    public static void Set(object target, string field, object value)
    {
        // Finds only a non-public instance field declared on target's own runtime type, not a
        // private one of a base class; when no field matches, GetField gives null and SetValue
        // throws NullReferenceException.
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
    }

    static StatBar Bar(string name, Transform parent)
    {
        // StatBar.FillAmount reads and writes this child image, so a bar needs it before it is
        // used.
        var bar = Add<StatBar>(name, parent);
        bar.fill = Add<Image>("Fill", bar.transform);
        return bar;
    }

    static GameObject Box(string name, Transform parent, Vector3 localPosition, Vector3 center, Vector3 size, params Type[] components)
    {
        // The center is relative to the object, so it shifts the box without moving the object:
        // center (0, 0.5, 0) with size one spans y 0..1 above the object's point.
        var go = New(name, parent, localPosition, components);
        var box = go.AddComponent<BoxCollider>();
        box.center = center;
        box.size = size;
        return go;
    }

    static GameObject NewCanvas()
    {
        return New("Canvas", null, Vector3.zero, typeof(RectTransform), typeof(GameManager), typeof(UIController));
    }

    /// <summary>
    /// The GameManager on the canvas with its UIController and the shop; panels are listed by state.
    /// </summary>
    static void BuildCanvas(Player player, GameObject canvas)
    {
        gameManager = canvas.GetComponent<GameManager>();
        var ui = canvas.GetComponent<UIController>();
        ui.moneyText = Add<Text>("Money", canvas.transform);
        ui.progressPanel = Panel("Progress", canvas.transform);
        // Starts hidden; UIController.ResetProgressBar shows it.
        ui.progressPanel.SetActive(false);
        ui.progressIcon = Add<Image>("Icon", ui.progressPanel.transform);
        ui.progressFill = Add<Image>("Fill", ui.progressPanel.transform);
        gameManager.noMoneyPanel = Panel("No money", canvas.transform);
        gameManager.noMoneyPanel.SetActive(false);
        gameManager.infoText = Add<Text>("Info", canvas.transform);

        shop = Add<ShopController>("Shop", canvas.transform);
        shop.gameObject.SetActive(false);
        shop.activeTabSprite = new Sprite();
        shop.inactiveTabSprite = new Sprite();
        var abilitiesTab = new ShopController.Tab { panel = Panel("Abilities", shop.transform), button = Add<Image>("Abilities tab", shop.transform) };
        var skinsTab = new ShopController.Tab { panel = Panel("Skins", shop.transform), button = Add<Image>("Skins tab", shop.transform) };
        // Each tab pairs a panel with a button image, both children of the shop, in the order
        // abilities, skins.
        shop.tabs = new[] { abilitiesTab, skinsTab };

        abilitiesShop = Add<AbilitiesShop>("Attack", abilitiesTab.panel.transform);
        // Taken from the player, so an AttackAbility must be added before this call; both scenes
        // do so.
        abilitiesShop.ability = player.GetAbility<AttackAbility>();
        abilitiesShop.prices = new[] { 100, 200, 300 };
        abilitiesShop.bar = Add<Bar>("Level", abilitiesShop.transform);
        abilitiesShop.bar.childsBgs = new[] { Panel("1", abilitiesShop.bar.transform), Panel("2", abilitiesShop.bar.transform), Panel("3", abilitiesShop.bar.transform) };

        skinsShop = Add<SkinsShop>("Skins", skinsTab.panel.transform);
        skinsShop.customizeAbility = player.GetAbility<CustomizeAbillity>();
        // Two prices and two marks, as NewPlayer gives the player two models.
        skinsShop.prices = new[] { 0, 500 };
        skinsShop.marks = new[] { Panel("Skin 0 mark", skinsShop.transform), Panel("Skin 1 mark", skinsShop.transform) };

        // Lists only the Shop state; BuildGame replaces this array with one entry per state.
        gameManager.panels = new[] { new GameManager.Panel { state = GameManager.GameState.Shop, gameObjects = new[] { shop.gameObject } } };
    }

    /// <summary>The player's animal with its two models; the scene adds its abilities.</summary>
    static Player NewPlayer()
    {
        var player = New("Player", null, Vector3.zero, typeof(Player), typeof(Rigidbody), typeof(CapsuleCollider), typeof(Animator), typeof(AudioSource)).GetComponent<Player>();
        player.GetComponent<CapsuleCollider>().center = new Vector3(0, 1, 0);
        player.rb = player.GetComponent<Rigidbody>();
        player.animator = player.GetComponent<Animator>();
        player.audioSource = player.GetComponent<AudioSource>();
        // Each model carries its own Animator, apart from the one on the player.
        var customize = New("Customize", player.transform, Vector3.zero, typeof(CustomizeModelAbility)).GetComponent<CustomizeModelAbility>();
        customize.animators = new[] { New("Model 0", player.transform, Vector3.zero, typeof(Animator)).GetComponent<Animator>(), New("Model 1", player.transform, Vector3.zero, typeof(Animator)).GetComponent<Animator>() };
        return player;
    }

    static void BuildMenu()
    {
        var player = NewPlayer();
        player.rb.isKinematic = true;
        // Added before BuildCanvas, which takes the shop's ability from the player; kinematic
        // above keeps physics from moving this player.
        New("Attack", player.transform, Vector3.zero, typeof(AttackAbility)).GetComponent<AttackAbility>().perLevelDamage = new float[] { 10, 20, 30, 40 };
        BuildCanvas(player, NewCanvas());

        var settings = New("Settings", null, Vector3.zero, typeof(SettingsManager)).GetComponent<SettingsManager>();
        settings.soundSlider = Add<Slider>("Sound", settings.transform);
        settings.musicSlider = Add<Slider>("Music", settings.transform);

        var levels = Add<SwipePanelLevel>("Levels", null);
        levels.leftBorderX = -640;
    }

    static void BuildGame()
    {
        // A 200 by 300 slab one unit thick centered at y -0.5: its top is at y 0 and it spans x
        // -100..100 and z -100..200, so Level 2's track at x 50 is on it too.
        var ground = Box("Ground", null, new Vector3(0, -0.5f, 50), Vector3.zero, new Vector3(200, 1, 300));
        ground.layer = GroundLayer;

        // Five up and six behind the player's origin, the same offset as each track's camera start
        // point.
        var camera = New("Main Camera", null, new Vector3(0, 5, -6), typeof(Camera), typeof(AudioListener), typeof(SmoothFollow));
        camera.tag = "MainCamera";

        var player = NewPlayer();
        var canvas = NewCanvas();
        var hud = Panel("Game panel", canvas.transform);
        // One trigger is shared by attack, super attack, eat, action, climb, overjump and fly;
        // center (0, 0.5, 1) and size (2, 2, 3) make it reach z -0.5..2.5 and y -0.5..1.5 around
        // the player.
        var trigger = Box("Trigger", player.transform, Vector3.zero, new Vector3(0, 0.5f, 1), new Vector3(2, 2, 3), typeof(PlayerTriggerCollider));
        trigger.GetComponent<BoxCollider>().isTrigger = true;
        var triggerCollider = trigger.GetComponent<PlayerTriggerCollider>();
        // Every HUD button is a child of the Game panel, so it shows and hides with that panel.
        Func<string, Button> button = name => Add<Button>(name, hud.transform);

        var move = New("Move", player.transform, Vector3.zero, typeof(MoveAbility)).GetComponent<MoveAbility>();
        move.moveSpeed = 3;
        move.rotateToGround = true;
        move.rotateZ = true;
        move.layerMask = 1 << GroundLayer;
        var sprint = New("Sprint", player.transform, Vector3.zero, typeof(SprintAbility)).GetComponent<SprintAbility>();
        sprint.perLevelSpeedMultipliers = new[] { 1.5f, 2f, 2.5f };
        sprint.button = button("Sprint");
        sprint.enduranceDecrease = 20;
        var endurance = New("Endurance", player.transform, Vector3.zero, typeof(Endurance)).GetComponent<Endurance>();
        endurance.lowValue = 20;
        endurance.statBar = Bar("Endurance bar", hud.transform);
        New("Health", player.transform, Vector3.zero, typeof(Health)).GetComponent<Health>().statBar = Bar("Health bar", hud.transform);
        New("Satiety", player.transform, Vector3.zero, typeof(Satiety)).GetComponent<Satiety>().statBar = Bar("Satiety bar", hud.transform);
        var jump = New("Jump", player.transform, Vector3.zero, typeof(JumpAbility)).GetComponent<JumpAbility>();
        jump.button = button("Jump");
        jump.heightCurve = new AnimationCurve(new Keyframe(0, 5), new Keyframe(1, -5));
        jump.lengthCurve = new AnimationCurve(new Keyframe(0, 3), new Keyframe(1, 3));
        var attack = New("Attack", player.transform, Vector3.zero, typeof(AttackAbility)).GetComponent<AttackAbility>();
        attack.perLevelDamage = new float[] { 10, 20, 30, 40 };
        attack.trigger = triggerCollider;
        attack.button = button("Attack");
        attack.enemyHealthBar = Bar("Enemy health", hud.transform);
        var super = New("Super attack", player.transform, Vector3.zero, typeof(SuperAttackAbility)).GetComponent<SuperAttackAbility>();
        super.triggerCollider = triggerCollider;
        super.button = button("Super attack");
        // The cooldown object sits on the super attack button; its Image fill starts at 0.
        Add<btnCd>("Cooldown", super.button.transform).gameObject.AddComponent<Image>().fillAmount = 0;
        var eat = New("Eat", player.transform, Vector3.zero, typeof(EatAbility)).GetComponent<EatAbility>();
        eat.trigger = triggerCollider;
        eat.button = button("Eat");
        eat.buttonSprite = new Sprite();
        var action = New("Action", player.transform, Vector3.zero, typeof(ActionAbility)).GetComponent<ActionAbility>();
        action.trigger = triggerCollider;
        action.buttons = new[] { button("Action") };
        // Climb and Overjump are children of Action, not of the player; Ability.AbilityAwake looks
        // up the animal with GetComponentInParent, so they still find the player.
        New("Climb", action.transform, Vector3.zero, typeof(ClimbAbility)).GetComponent<ClimbAbility>().trigger = triggerCollider;
        New("Overjump", action.transform, Vector3.zero, typeof(OverjumpAbility)).GetComponent<OverjumpAbility>().trigger = triggerCollider;
        var fly = New("Fly", player.transform, Vector3.zero, typeof(FlyAbility)).GetComponent<FlyAbility>();
        fly.trigger = triggerCollider;
        fly.flyButton = button("Fly").gameObject;
        fly.landButton = button("Land").gameObject;
        fly.controls = Panel("Fly controls", hud.transform);
        fly.abilitiesToDeactivate = new List<Ability> { jump, action };
        New("Make child", player.transform, Vector3.zero, typeof(MakeChildAbility));
        // Called after every ability exists, since the shop takes abilities from the player, and
        // before the panel list, which needs the shop it makes.
        BuildCanvas(player, canvas);

        camera.GetComponent<SmoothFollow>().target = player.transform;
        Set(camera.GetComponent<SmoothFollow>(), "positionDamping", 2f);
        Set(camera.GetComponent<SmoothFollow>(), "rotationDamping", 2f);

        var pause = Panel("Pause panel", canvas.transform);
        var win = Panel("Win panel", canvas.transform);
        var stats = win.AddComponent<MissionStats>();
        stats.timeText = Add<Text>("Time", win.transform);
        stats.gainedText = Add<Text>("Gained", win.transform);
        gameManager.starsEnabled = new GameObject[3];
        gameManager.starsDisabled = new GameObject[3];
        for (int i = 0; i < 3; i++)
        {
            gameManager.starsEnabled[i] = Panel("Star " + i, win.transform);
            gameManager.starsDisabled[i] = Panel("No star " + i, win.transform);
        }
        // The Shop entry reuses the shop made by BuildCanvas; the others are panels of the canvas.
        var states = new Dictionary<GameManager.GameState, GameObject>
        {
            { GameManager.GameState.Game, hud }, { GameManager.GameState.Pause, pause }, { GameManager.GameState.Shop, shop.gameObject },
            { GameManager.GameState.Win, win }, { GameManager.GameState.Lose, Panel("Lose panel", canvas.transform) },
            { GameManager.GameState.Map, Panel("Map panel", canvas.transform) }, { GameManager.GameState.Tutorial, Panel("Tutorial panel", canvas.transform) }
        };
        var panels = new List<GameManager.Panel>();
        foreach (var state in states)
        {
            // Only the HUD starts shown; every other panel, the shop included, is hidden.
            state.Value.SetActive(state.Key == GameManager.GameState.Game);
            panels.Add(new GameManager.Panel { state = state.Key, gameObjects = new[] { state.Value } });
        }
        // Replaces the Shop-only array from BuildCanvas, in the dictionary's enumeration order.
        gameManager.panels = panels.ToArray();
        gameManager.soundEffects = New("Sound effects", canvas.transform, Vector3.zero, typeof(AudioSource)).GetComponent<AudioSource>();

        var prefabs = New("Prefabs", null, Vector3.zero);
        // Deactivated before any template is parented to it, so the templates are inactive in the
        // hierarchy while each stays active itself.
        prefabs.SetActive(false);
        var missions = New("Missions", null, Vector3.zero, typeof(MissionManager)).GetComponent<MissionManager>();
        missions.availableTasks = new[] { TaskType.Eat, TaskType.KillPeacefulAnimal, TaskType.KillPredator, TaskType.KillBoss };
        missions.missionName = Add<Text>("Mission", hud.transform);
        missions.pauseMissionName = Add<Text>("Mission", pause.transform);
        missions.timer = Add<Text>("Timer", hud.transform);
        // Each point is the obstacle's top: the Log at y 2 with height 2 spans y 0..2, so all four
        // stand on the ground at y 0.
        var obstacles = new[]
        {
            ObstaclePrefab(prefabs.transform, "Log", ActionParkour.Type.Climb, new Vector3(0, 2, 20), new Vector3(4, 2, 2)),
            ObstaclePrefab(prefabs.transform, "Stump", ActionParkour.Type.Jump, new Vector3(0, 0.5f, 27), new Vector3(4, 0.5f, 1)),
            ObstaclePrefab(prefabs.transform, "Fence", ActionParkour.Type.Overjump, new Vector3(0, 1, 35), new Vector3(4, 1, 0.5f)),
            ObstaclePrefab(prefabs.transform, "Rock", ActionParkour.Type.WalkUp, new Vector3(0, 1, 48), new Vector3(4, 1, 2))
        };
        // Level 1 sits at x 0 with max time 120 and three fixed tasks; Level 2 is at x 50 with 90
        // and generate set.
        var level1 = Level(missions.transform, "Level 1", 0, 120, obstacles);
        level1.tasks = new List<Task> { new Task(TaskType.Eat, 0), new Task(TaskType.KillPeacefulAnimal, 0), new Task(TaskType.CompleteTrack, 0) { name = "Reach the finish" } };
        Level(missions.transform, "Level 2", 50, 90, obstacles).generate = true;

        var spawner = New("Game prefabs", null, Vector3.zero, typeof(GamePrefabs)).GetComponent<GamePrefabs>();
        var berry = Box("Berry", prefabs.transform, Vector3.zero, new Vector3(0, 0.5f, 0), Vector3.one);
        // Berries: spawnCount 2 with three points; golden berries and each animal: 1 with two
        // points.
        spawner.items = new[]
        {
            Item(spawner, "food", berry, 2, new Vector3(0, 0, 6), new Vector3(2, 0, 14), new Vector3(-2, 0, 30)),
            Item(spawner, "specialFood", Box("Golden berry", prefabs.transform, Vector3.zero, new Vector3(0, 0.5f, 0), Vector3.one), 1, new Vector3(4, 0, 8), new Vector3(-4, 0, 24)),
            Item(spawner, "", AnimalPrefab(prefabs.transform, "Deer", 10), 1, new Vector3(0, 0, 10), new Vector3(-3, 0, 40)),
            Item(spawner, "", AnimalPrefab(prefabs.transform, "Wolf", 30, typeof(AgressiveAbility)), 1, new Vector3(6, 0, 30), new Vector3(-6, 0, 45)),
            Item(spawner, "", AnimalPrefab(prefabs.transform, "Bear", 60, typeof(BossAbility)), 1, new Vector3(8, 0, 50), new Vector3(-8, 0, 55))
        };
    }

    /// <summary>An obstacle prefab that stands on the ground below its point on the track; its end is past its far side.</summary>
    static GameObject ObstaclePrefab(Transform prefabs, string name, ActionParkour.Type type, Vector3 point, Vector3 size)
    {
        // The box center is size.y / 2 below the object, so the box spans point.y - size.y to
        // point.y: the Stump at y 0.5 with height 0.5 spans 0..0.5.
        var go = Box(name, prefabs, point, new Vector3(0, -size.y / 2, 0), size, typeof(Obstacle), typeof(ActionParkour));
        go.GetComponent<ActionParkour>().type = type;
        // End is point.y down, on the ground, and 2 past the far side: for the Log at z 20, depth
        // 2, it is local (0, -2, 3), z 23 on the template.
        go.GetComponent<Obstacle>().endPos = New("End", go.transform, new Vector3(0, -point.y, size.z / 2 + 2)).transform;
        return go;
    }

    static Mission Level(Transform parent, string name, float x, float maxTime, GameObject[] obstacles)
    {
        var mission = New(name, parent, Vector3.zero, typeof(Mission)).GetComponent<Mission>();
        var track = New("Track", mission.transform, new Vector3(x, 0, 0), typeof(Track)).GetComponent<Track>();
        mission.track = track;
        track.maxTime = maxTime;
        track.startPoint = New("Start", track.transform, Vector3.zero).transform;
        // End at z 60 meets the finish line; the camera points keep the camera's offset from both
        // ends, 54 being 60 - 6.
        track.endPoint = New("End", track.transform, new Vector3(0, 0, 60)).transform;
        track.cameraStartPoint = New("Camera start", track.transform, new Vector3(0, 5, -6)).transform;
        track.cameraEndPoint = New("Camera end", track.transform, new Vector3(0, 5, 54)).transform;
        // Centered on its point, the 4-high trigger spans y -2..2.
        track.finishLine = Box("Finish line", track.transform, new Vector3(0, 0, 60), Vector3.zero, new Vector3(10, 4, 1), typeof(Animator));
        track.finishLine.GetComponent<BoxCollider>().isTrigger = true;
        // Each obstacle gets one position under the track at the template's local position, so
        // Level 2's Log point is at world (50, 2, 20).
        track.obstacles = Array.ConvertAll(obstacles, o => new Track.ObstaclePrefab { prefab = o, positions = new[] { New(o.name + " point", track.transform, o.transform.localPosition).transform } });
        return mission;
    }

    static GameObject AnimalPrefab(Transform prefabs, string name, float health, params Type[] kind)
    {
        var go = Box(name, prefabs, Vector3.zero, new Vector3(0, 1, 0), new Vector3(1, 2, 2), typeof(Animal), typeof(Animator), typeof(Health));
        var animal = go.GetComponent<Animal>();
        animal.side = 1;
        animal.animator = go.GetComponent<Animator>();
        go.GetComponent<Health>().maxValue = health;
        // Added after Health, so the Wolf and Bear templates also carry AgressiveAbility and
        // BossAbility.
        foreach (var type in kind)
        {
            go.AddComponent(type);
        }
        return go;
    }

    static GamePrefabs.GameItem Item(GamePrefabs spawner, string tag, GameObject prefab, int count, params Vector3[] points)
    {
        var item = new GamePrefabs.GameItem { name = prefab.name, tag = tag, items = new[] { prefab }, spawnAll = false, spawnCount = count, keepCount = true };
        // One child named Point per position given, all under a container on the spawner.
        item.pointsContainer = New(prefab.name + " points", spawner.transform, Vector3.zero).transform;
        foreach (var point in points)
        {
            New("Point", item.pointsContainer, point);
        }
        return item;
    }
}
