/*
 * The "Map1" world-map scene as the game joins it: a 10x8 ContinentsWorld of grass whose two right
 * columns are sea, one tree at (3,5), built around the hero by WorldBuilder from a text map, with
 * FogOfWar, WorldMap, MovementController, WorldTime, the Player, PlayerController,
 * HeroController (hero and ship prefabs, start point (2,2), path cursor), DynamicCamera (with the
 * main camera), GrailScenario (grail point (6,6)), the Capital at (0,0), CreatureResource with three
 * creatures (0 Peasant fee 1, 1 Archer fee 3, 2 Knight fee 10) and ArmyGenerator, the tips, the
 * music and sounds, and the HUD with its status bar, minimap, dialogs and info screens (world map,
 * grail map) under one UIStatesController. Elements are added by the setup hook (see
 * /work/notes/worldmap-ready.md): Place<T>(name, x, y) puts one on a block.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using static SceneKit;
using Object = UnityEngine.Object;

public static class WorldMapScene
{
	public const string NAME = "Map1";
	public const int COLS = 10, ROWS = 8;
	public static Transform prefabs;
	public static HUD hud;
	public static Gang gangPrefab;
	public static Barrack barrackPrefab;
	static Action setup;

	/// <summary>Registers and loads "Map1" and runs its first frames. setup runs inside the builder
	/// (after the core objects, before the info screens); intro false shows the capital briefing,
	/// tips true runs the tutorial.</summary>
	public static Player Load(Action setup = null, bool intro = true, bool tips = false)
	{
		WorldMapScene.setup = setup;
		Player.scenario = 1;
		Player.difficulty = 0;
		PlayerPrefs.SetInt("player.0.intro", intro ? 1 : 0);
		PlayerPrefs.SetInt("tips.world.done", tips ? 0 : 1);
		EngineHost.RegisterScene(NAME, Build);
		Application.LoadLevel(NAME);
		EngineHost.Frames(2);
		return Player.Find();
	}

	/// <summary>The world position of block (x, y).</summary>
	public static Vector3 At(int x, int y) { return new World.Location(x, y).position; }

	/// <summary>Taps block (x, y) twice (the path, then the walk) and runs frames of frameTime until the hero stands.</summary>
	public static void Walk(int x, int y, float frameTime = 0.05f)
	{
		Taps.Tap(At(x, y));
		Taps.Tap(At(x, y));
		for (int i = 0; i < 200 && Hero.Find() != null && Hero.Find().isMoving; i++) EngineHost.Frame(frameTime);
		EngineHost.Frame(frameTime);
	}

	/// <summary>A new element (or prefab) of type T on block (x, y), with id = name.</summary>
	public static T Place<T>(string name, int x, int y, Transform parent = null) where T : InteractiveElement
	{
		var element = Add<T>(name, parent, At(x, y));
		element.id = name;
		element.initInWorld = true;
		return (T)Fill(element);
	}

	static void Build()
	{
		Begin();
		prefabs = new GameObject("Prefabs").transform;
		prefabs.gameObject.SetActive(false);
		Add<SceneResources>("SceneResources", null);
		AddUIManager(null);
		var states = Add<UIStatesController>("UI", null);
		hud = Add<HUD>("HUD", states.transform);
		hud.rootControler = states;
		BuildHud(states);

		var player = Add<Player>("Player", null);
		player.defaultMoney = 500;
		var time = Add<WorldTime>("WorldTime", null);
		var world = Add<ContinentsWorld>("World", null);
		world.cols = COLS;
		world.rows = ROWS;
		world.worldTime = time;
		var builder = world.worldBuilder = Add<WorldBuilder>("WorldBuilder", null);
		builder.world = world;
		builder.vision = 3;
		builder.buildInRuntime = true;
		builder.landscapeRoot = Add<Transform>("Landscape", null);
		builder.environmentRoot = Add<Transform>("Environment", null);
		var grass = Add<WorldBlock>("Grass", prefabs);
		grass.setting = Setting.Forest;
		grass.worldMapTile = new GameObject("GrassTile");
		grass.worldMapTile.transform.parent = prefabs;
		var tree = Add<Obstacle>("Tree", prefabs);
		tree.worldMapTile = grass.worldMapTile;
		builder.landscapePrefabs = new[] { grass };
		builder.obstaclePrefabs = new[] { tree };
		var map = new int[COLS * ROWS];
		for (int i = 0; i < map.Length; i++) map[i] = i % COLS < COLS - 2 ? 1 : 0;
		map[3 + 5 * COLS] += 1 << 5;
		var provider = builder.gameObject.AddComponent<FileMapProvider>();
		provider.mapSource = new TextAsset(string.Join(" ", map));
		builder.mapProvider = provider;
		Add<MovementController>("MovementController", null).world = world;

		var fog = Add<FogOfWar>("FogOfWar", null);
		fog.cols = COLS;
		fog.rows = ROWS;
		fog.fogRange = 3;
		fog.vision = 3;
		fog.fogParticle = Fill(Add<FogParticle>("Fog", prefabs));
		var worldMap = Fill(Add<WorldMap>("WorldMap", null));
		worldMap.renderCamera = Add<Camera>("MapCamera", worldMap.goTransform);

		var heroes = Add<HeroController>("HeroController", null);
		heroes.startPoint = Add<Transform>("Start", null, At(2, 2));
		heroes.cursor = Add<Cursor>("Cursor", null);
		heroes.cursor.segments = 2;
		heroes.heroPrefab = Add<Hero>("Hero", prefabs);
		heroes.heroPrefab.movement = Mover(heroes.heroPrefab, global::Movement.Type.Land, false);
		heroes.heroPrefab.view = Fill(heroes.heroPrefab.gameObject.AddComponent<HeroView>());
		heroes.heroPrefab.view.movement = heroes.heroPrefab.movement;
		heroes.shipPrefab = Place<Ship>("Ship", 0, 0, prefabs);
		heroes.shipPrefab.movement = Mover(heroes.shipPrefab, global::Movement.Type.Sea, true);
		heroes.shipPrefab.moveClips = Clips();
		var camera = heroes.dynamicCamera = Add<DynamicCamera>("DynamicCamera", null);
		var main = Add<Camera>("MainCamera", camera.goTransform, new Vector3(0, 20, 0));
		main.tag = "MainCamera";
		main.orthographic = true;
		main.orthographicSize = 16;
		main.transform.rotation = Quaternion.Euler(90, 0, 0);
		var controller = Add<PlayerController>("PlayerController", null);
		controller.player = player;
		controller.heroController = heroes;

		var scenario = Add<GrailScenario>("GrailScenario", null);
		var grail = scenario.grail = Place<Grail>("Grail", 6, 6);
		grail.initInWorld = false;
		grail.points = new[] { grail.goTransform };
		grail.cameraRenderer = worldMap.renderCamera;
		grail.modelPrefab = new GameObject("GrailModel");
		grail.modelPrefab.transform.parent = prefabs;
		var capital = Place<Capital>("Capital", 0, 0);
		capital.obstacle = true;
		capital.points = new[] { capital.goTransform };

		var resource = Add<CreatureResource>("CreatureResource", null);
		resource.creatures.AddRange(new[] { Creature("Peasant", 0, 10, 1), Creature("Archer", 1, 20, 3), Creature("Knight", 2, 50, 10) });
		Add<ArmyGenerator>("ArmyGenerator", null);
		gangPrefab = Place<Gang>("Gang", 0, 0, prefabs);
		gangPrefab.movement = Mover(gangPrefab, global::Movement.Type.Land, true);
		gangPrefab.view = Fill(gangPrefab.gameObject.AddComponent<GangView>());
		gangPrefab.view.movement = gangPrefab.movement;
		gangPrefab.view.moveClips = Clips();
		gangPrefab.dynamic = true;
		barrackPrefab = Place<Barrack>("Barrack", 0, 0, prefabs);
		barrackPrefab.obstacle = true;
		barrackPrefab.creature = resource.creatures[1];

		var tipsController = Add<TipsController>("Tips", null);
		var barrackTip = Add<BarrackTip>("BarrackTip", tipsController.transform);
		barrackTip.arrow = Fill(Add<Pointer>("Arrow", prefabs));
		tipsController.tips.AddRange(new TipController[] { Add<PathTip>("PathTip", tipsController.transform), Add<MoveTip>("MoveTip", tipsController.transform), barrackTip, Add<SpyglassTip>("SpyglassTip", tipsController.transform) });

		var music = Add<BackgroundSoundManager>("Music", null);
		music.audioSource = music.gameObject.AddComponent<AudioSource>();
		music.fadeTime = 1;
		music.clips.Add(new AudioClip("World", 60));
		var sounds = Add<SoundManager>("Sounds", null);
		sounds.audioSources = new[] { sounds.gameObject.AddComponent<AudioSource>() };
		sounds.audioClips = Enum.GetNames(typeof(SoundManager.Clip)).Select(n => new AudioClip(n, 1)).ToArray();
		sounds.volumes = sounds.audioClips.Select(c => 1f).ToArray();

		if (setup != null) setup();
		var worldMapScreen = Screen<WorldMapScreen>("WorldMapScreen");
		worldMapScreen.planeNineEditor = worldMapScreen.gameObject.AddComponent<PlaneNineEditor>();
		worldMapScreen.maskSize = 16;
		worldMapScreen.miniMapSize = 8;
		worldMapScreen.mapWorldSize = 20;
		worldMapScreen.mapViewSize = 200;
		var grailMap = Screen<GrailMapScreen>("GrailMapScreen");
		grailMap.puzzle.elements = Enumerable.Range(0, 25).Select(i => Fill(Add<UIPuzzleElement>("Piece", grailMap.puzzle.transform))).ToArray();
	}

	static AudioClip[] Clips() { return new[] { new AudioClip("a", 1), new AudioClip("b", 1), new AudioClip("c", 1) }; }

	static void BuildHud(UIStatesController states)
	{
		var screen = hud.gameObject.AddComponent<UIScreen>();
		hud.view = hud.screen = screen;
		var main = Add<UILayer>("Main", screen.transform);
		screen.layers.Add(main);
		hud.gameObjectController = Add<UIGameObjectController>("GameObjects", hud.transform);
		var bar = hud.playerStatusBar = Add<PlayerStatusBar>("StatusBar", main.transform);
		bar.borderEditor = bar.gameObject.AddComponent<PlaneTreeEditor>();
		Fill(bar);
		hud.tips = Add<UIIndicator>("Tips", main.transform);
		for (int i = 0; i < 5; i++) Add<UIView>("Tip" + i, hud.tips.transform).gameObject.AddComponent<MeshRenderer>();
		hud.weeklyReport = Fill(Add<WeeklyReport>("WeeklyReport", main.transform));
		hud.achievementBanner = Fill(Add<AchievementBanner>("AchievementBanner", main.transform));
		var miniMap = Add<MiniMap>("MiniMap", main.transform);
		miniMap.markPrefab = Fill(Add<Mark>("Mark", prefabs));
		Fill(hud);
		Fill(miniMap);
		foreach (FieldInfo f in typeof(HUD).GetFields().Where(f => typeof(Dialog).IsAssignableFrom(f.FieldType)))
			f.SetValue(hud, State(f.FieldType, states));
		hud.infoDialog.headerEditor = hud.infoDialog.gameObject.AddComponent<PlaneNineEditor>();
		foreach (var slider in new[] { hud.waitDialog.timeSlider, hud.settingsDialog.sensitivitySlider })
		{
			slider.size = new Vector2(200, 40);
			slider.length = 180;
		}
	}

	/// <summary>An info screen on the HUD's screen with its own layer and status-bar tab (tab index = call order).</summary>
	public static T Screen<T>(string name) where T : ScreenController
	{
		var screen = Add<T>(name, hud.transform);
		screen.screen = hud.screen;
		screen.view = screen.gameObject.AddComponent<UILayer>();
		hud.screen.layers.Add(screen.view);
		hud.infoScreens = hud.infoScreens.Concat(new ScreenController[] { screen }).ToArray();
		var tab = Add<UITabButton>("Tab" + name, hud.playerStatusBar.transform, new Vector3(-450 + hud.infoScreens.Length * 60, 340, 0));
		tab.size = new Vector2(50, 40);
		hud.playerStatusBar.tabButtons.Add(tab);
		return Fill(screen);
	}

	static Movement Mover(AObject owner, Movement.Type type, bool initAtStart)
	{
		var movement = owner.gameObject.AddComponent<Movement>();
		movement.type = type;
		movement.speed = 10;
		movement.initAtStart = initAtStart;
		return movement;
	}

	static Creature Creature(string name, int rank, float hitPoints, int fee)
	{
		var creature = Add<Creature>(name, prefabs);
		creature.rank = rank;
		creature.fee = fee;
		creature.price = fee * 10;
		creature.icon = new Texture();
		creature.attackLogic = creature.gameObject.AddComponent<MeleeAttack>();
		creature.defenceLogic = creature.gameObject.AddComponent<DefenceLogic>();
		creature.defenceLogic.hitPoints = hitPoints;
		return creature;
	}
}
