/*
 * The "Battle" scene as the game joins it: a 7x5 battlefield with its blocks (hex highlights off),
 * three settings (open field, forest with obstacles, castle walls), a catapult, both faction
 * controllers, the enemy's magic, four creature prefabs (0 Swordsman, 1 Archer, 2 Vampire, 3 Orc),
 * six scrolls, the Player, a camera that hides the info layer (12), and the BattleHUD with its
 * dialogs and the statistics under one UIStatesController.
 * Load() saves the player's army and the enemy as the world map does and loads the scene.
 */
using System;
using System.Linq;
using UnityEngine;
using static SceneKit;
using Object = UnityEngine.Object;

public static class BattleScene
{
	/// <summary>
	/// PlayerPrefs key under which Load stores the enemy's packed army; the Enemy passed to
	/// LoadBattle names the same key.
	/// </summary>
	public const string GANG_ARMY = "gang.army";
	/// <summary>
	/// Spawn rows from the middle outward: the first slot is row 2, then 1, 3, 0 and 4. Both sides
	/// use this order.
	/// </summary>
	static readonly int[] spawnRows = { 2, 1, 3, 0, 4 };

	/// <summary>Saves the player's army (after setup) and the enemy as the map does, then loads "Battle".</summary>
	public static Player Load(string enemyArmy, Action<Player> setup = null, Enemy.Type type = Enemy.Type.Gang, int magic = 0, int setting = 1, bool tips = true)
	{
		// Both scenes are registered before LoadBattle loads one. The map for scenario 0 gets an
		// empty builder, so loading it creates nothing.
		EngineHost.RegisterScene("Battle", Build);
		EngineHost.RegisterScene(WorldScenario.GetMapName(0), () => { });
		PlayerPrefs.SetInt("battle.tips", tips ? 1 : 0);
		Player player = null;
		// The Player is made in the current scene, and setup can change it before LoadBattle saves
		// it together with the enemy.
		EngineHost.Build(() => player = Add<Player>("Player", null));
		if (setup != null) setup(player);
		PlayerPrefs.SetString(GANG_ARMY, enemyArmy);
		player.LoadBattle(new Enemy("gang", type, GANG_ARMY, magic, setting));
		EngineHost.Frame();
		// Returns whatever Player.Find locates after the frame, not the local variable.
		return Player.Find();
	}

	static void Build()
	{
		// Resets the button counter so this scene's buttons are placed from the screen corner
		// again.
		SceneKit.Begin();
		var ui = Add<UIStatesController>("UI", null);
		Transform prefabs = new GameObject("Prefabs").transform;
		prefabs.gameObject.SetActive(false);
		Add<SceneResources>("SceneResources", null);

		Camera camera = Add<Camera>("Camera", null);
		camera.tag = "MainCamera";
		camera.orthographic = true;
		camera.orthographicSize = 8;
		// Puts the camera 20 units above the field, looking straight down (90 degrees about x).
		camera.transform.position = new Vector3(5, 20, 3.5f);
		camera.transform.rotation = Quaternion.Euler(90, 0, 0);
		// Clears only bit 12, so every layer except 12 is drawn.
		camera.cullingMask = ~(1 << 12);

		var world = Add<BattlefieldWorld>("World", null);
		world.cols = 7;
		world.rows = 5;
		// Fill gives the block its view and renderer children first; the grid renderer it creates
		// is then switched off.
		var block = Fill(Add<BattleFieldBlock>("Block", prefabs));
		block.gridRenderer.enabled = false;
		world.blockPrefab = block;
		// Must follow the blockPrefab assignment, since the landscape is generated from that
		// prefab.
		world.GenerateLandscape();
		Add<MovementController>("MovementController", null).world = world;

		var scenario = Add<BattleScenario>("BattleScenario", null);
		var obstacle = Add<Obstacle>("Rock", prefabs);
		// Index 0 is the open field, index 1 the forest with up to 2 obstacles drawn from two
		// entries of the same Rock prefab, and index 2 the castle, which holds the walls built
		// below.
		scenario.settings = new[] { Setting("Field", 0), Setting("Forest", 2, obstacle, obstacle), Setting("Castle", 0) };
		for (int y = 0; y < 5; y++) {
			// One wall per row at x = 6 under the castle setting. Add shifts odd rows left, so row
			// 3 lands at x = 5, z = 3 * Z_OFFSET.
			var wall = Add<DestroyableObstacle>("Wall", scenario.settings[2].goTransform, new Vector3(6, 0, 0), y);
			wall.model = Add<AObject>("Model", wall.goTransform);
		}
		scenario.catapultSpawnLocation = Add<Transform>("CatapultSpawn", null, new Vector3(-3, 0, 3.5f));
		var catapult = scenario.catapultPrefab = Fill(Add<Catapult>("Catapult", prefabs));
		catapult.mountPrefab = Add<Mount>("Stone", prefabs);
		catapult.mountPrefab.speed = 20;
		// The chained assignment sets both the shoot delay and the reload time to 0.2.
		catapult.shootDelay = catapult.reloadTime = 0.2f;

		var resource = Add<CreatureResource>("CreatureResource", null);
		var hit = Fill(Add<HitInfoEffect>("HitInfo", prefabs));
		hit.lifeTime = 0.3f;
		var arrow = Add<Mount>("Arrow", prefabs);
		arrow.speed = 20;
		// Arguments after the morale group are hit points, damage, speed, initiative and price.
		// For the Swordsman the fee is 10 / 10 = 1; for the Orc, integer division also gives 15 /
		// 10 = 1.
		resource.creatures.Add(Creature<MeleeAttack>("Swordsman", prefabs, hit, MoraleGroup.Human, 10, 3, 3, 5, 10));
		resource.creatures.Add(Creature<RangeAttack>("Archer", prefabs, hit, MoraleGroup.Human, 5, 2, 2, 4, 20));
		resource.creatures.Add(Creature<LifeDrainAttack>("Vampire", prefabs, hit, MoraleGroup.Undead, 20, 10, 4, 6, 50));
		resource.creatures.Add(Creature<MeleeAttack>("Orc", prefabs, hit, MoraleGroup.Neutral, 15, 3, 2, 1, 15));
		// Index 1 is the Archer, built with RangeAttack, so the cast holds; it fires the Arrow
		// mount.
		var range = (RangeAttack)resource.creatures[1].attackLogic;
		range.mountPrefab = arrow;
		range.mountSpawnDelay = 0.1f;
		((LifeDrainAttack)resource.creatures[2].attackLogic).healDelay = 1;

		// All the scrolls share this one Spark effect.
		var effect = Add<Effect>("Spark", prefabs);
		var magic = Add<MagicController>("MagicController", null);
		var sleep = Add<BuffSleep>("SleepBuff", null);
		sleep.time = 2;
		// Six scrolls, matching the six page buttons made below. Lightning, Sleep and Slow target
		// enemies; Heal, Haste and Dispel target allies.
		magic.scrolls = new MagicScroll[] {
			Scroll<DamageMagicScroll>("Lightning", MagicTarget.Enemies, s => { s.effect = effect; s.damage = 40; }),
			Scroll<HealMagicScroll>("Heal", MagicTarget.Allies, s => { s.effect = effect; s.heal = 20; }),
			Scroll<BuffMagicScroll>("Sleep", MagicTarget.Enemies, s => { s.buff = sleep; s.effect = effect; }),
			Scroll<BuffMagicScroll>("Haste", MagicTarget.Allies, s => { s.buff = Speed(1); s.effect = effect; }),
			Scroll<BuffMagicScroll>("Slow", MagicTarget.Enemies, s => { s.buff = Speed(-0.5f); s.effect = effect; }),
			Scroll<DispelMagicScroll>("Dispel", MagicTarget.Allies, s => s.effect = effect),
		};

		AddUIManager(ui.transform);
		var hud = State<BattleHUD>(ui);
		hud.gameObjectController = Add<UIGameObjectController>("GameObjectController", ui.transform);
		// State already filled magicButton with a plain button view; this replaces that view with
		// the magic button's own.
		hud.magicButton.view = Fill(Add<UIMagicButtonView>("MagicView", hud.transform));
		hud.magicScreenDialog = State<MagicScreenDialog>(ui);
		var pages = hud.magicScreenDialog.pageView = Add<UIPageView>("Pages", hud.magicScreenDialog.transform);
		for (int i = 0; i < 6; i++) {
			var button = Button("Scroll" + i, pages.transform, null);
			button.view = Fill(button.gameObject.AddComponent<UIScrollButtonView>());
			pages.buttons.Add(button);
		}
		// Runs after the six buttons are added and fills only fields that are still unset.
		Fill(pages);
		hud.infoDialog = State<BattleInfoDialog>(ui);
		hud.creatureInfoDialog = State<CreatureInfoDialog>(ui);
		hud.surrenderDialog = State<SurrenderDialog>(ui);
		hud.tipsDialog = State<TipsDialog>(ui);
		var statistics = State<Statistics>(ui);
		// Five info entries per side, one for each spawn row.
		statistics.unitsInfoA = Enumerable.Range(0, 5).Select(i => Fill(Add<UIUnitInfo>("A" + i, statistics.transform))).ToArray();
		statistics.unitsInfoB = Enumerable.Range(0, 5).Select(i => Fill(Add<UIUnitInfo>("B" + i, statistics.transform))).ToArray();

		var player = Add<PlayerBattleController>("PlayerBattleController", null);
		player.tag = "Player";
		player.player = Add<Player>("Player", null);
		player.creatureResource = resource;
		// Rotations of 90 and 270 degrees about y turn the two sides to face each other.
		player.defaultRotation = new Vector3(0, 90, 0);
		player.attackCursor = Add<Cursor>("AttackCursor", null);
		player.moveCursor = Add<Cursor>("MoveCursor", null);
		var enemy = player.enemy = Add<EnemyBattleController>("EnemyBattleController", null);
		enemy.tag = "Enemy";
		enemy.creatureResource = resource;
		enemy.defaultRotation = new Vector3(0, 270, 0);
		enemy.magicBattleController = Add<MagicBattleController>("MagicBattleController", null);
		player.spawnPoints = spawnRows.Select(y => Add<Transform>("Spawn", null, Vector3.zero, y)).ToArray();
		// Enemy spawns sit at x = 4 and player spawns at x = 0, before the row offset. For
		// example, row 1 puts the enemy spawn at x = 3, z = Z_OFFSET.
		enemy.spawnPoints = spawnRows.Select(y => Add<Transform>("Spawn", null, new Vector3(4, 0, 0), y)).ToArray();
		// Side A is the player's controller and side B the enemy's.
		scenario.sideA.factionController = player;
		scenario.sideB.factionController = enemy;

		var music = Add<BackgroundSoundManager>("Music", null);
		music.audioSource = music.gameObject.AddComponent<AudioSource>();
		music.battleThemeClip = new AudioClip("BattleTheme", 60);
		music.fadeTime = 0.5f;
	}

	/// <summary>
	/// Unlike SceneKit.Add, this adds a row offset: x moves by -(row &amp; 1) and z by row *
	/// World.Z_OFFSET, so row 0 keeps `at` unchanged. Asking for Transform returns the object's own
	/// transform instead of adding a component.
	/// </summary>
	static T Add<T>(string name, Transform parent, Vector3 at = default(Vector3), int row = 0) where T : Component
	{
		var go = new GameObject(name);
		go.transform.parent = parent;
		go.transform.position = at + new Vector3(-(row & 1), 0, row * World.Z_OFFSET);
		return typeof(T) == typeof(Transform) ? (T)(Component)go.transform : go.AddComponent<T>();
	}

	static BattleSetting Setting(string name, int maxObstacles, params Obstacle[] obstacles)
	{
		var setting = Add<BattleSetting>(name, null);
		// Settings start hidden.
		setting.show = false;
		setting.maxObstacles = maxObstacles;
		setting.obstacles = obstacles;
		// Three points at rows 1 to 3 and x = 2, which the row offset turns into x values of 1, 2
		// and 1.
		setting.points = new[] { 1, 2, 3 }.Select(y => Add<Transform>("Point", setting.goTransform, new Vector3(2, 0, 0), y)).ToArray();
		return setting;
	}

	static Creature Creature<T>(string name, Transform prefabs, HitInfoEffect hit, MoraleGroup group, float hitPoints, float damage, int speed, float initiative, int price) where T : AttackLogic
	{
		var creature = Add<Creature>(name, prefabs);
		var go = creature.gameObject;
		creature.moraleGroup = group;
		creature.speed = speed;
		creature.initiative = initiative;
		creature.price = price;
		// Integer division: a price of 20 gives a fee of 2, and a price of 15 gives 1.
		creature.fee = price / 10;
		creature.icon = new Texture();
		var attack = go.AddComponent<T>();
		// Equal minimum and maximum fix the damage at one value for each hit.
		attack.minDamage = attack.maxDamage = damage;
		// Fill runs after the damage is set and fills only the attack's unset view and asset
		// fields.
		creature.attackLogic = Fill(attack);
		creature.defenceLogic = go.AddComponent<DefenceLogic>();
		creature.defenceLogic.hitPoints = hitPoints;
		creature.defenceLogic.stamina = 1;
		creature.defenceLogic.delay = 0.1f;
		creature.movement = go.AddComponent<Movement>();
		creature.movement.speed = 10;
		creature.movement.initAtStart = true;
		creature.view = go.AddComponent<CreatureView>();
		creature.view.movement = creature.movement;
		creature.view.hitInfoEffect = hit;
		Fill(creature.view);
		return creature;
	}

	static T Scroll<T>(string name, MagicTarget target, Action<T> setup) where T : MagicScroll
	{
		var scroll = Add<T>(name, null);
		scroll.target = target;
		scroll.icon = new Texture();
		// Setup runs after the target and icon are set, so the callback's assignments come last.
		setup(scroll);
		return scroll;
	}

	static BuffSpeed Speed(float boost)
	{
		var buff = Add<BuffSpeed>("SpeedBuff", null);
		buff.boost = boost;
		buff.time = 2;
		// A negative boost marks the buff as negative: Slow (-0.5) gets 1 and Haste (1) gets 0;
		// both last 2.
		buff.negativity = boost < 0 ? 1 : 0;
		return buff;
	}

}
