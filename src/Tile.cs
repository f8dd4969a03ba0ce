/*
 * Builds one map tile's contents from a TileBuilder and edits the tile's layout in the editor. At
 * run time Init names towns, castles and crypts, prices chests, scales castles, gangs and crypts
 * by their distance from the builder, and picks creatures for barracks and crypts and scrolls for
 * the magic guild. Barrack and crypt picks are stored in PlayerPrefs per player and tile id and
 * are restored on later loads. Barrack and crypt picks favour the candidates with the lowest
 * accumulated rate in the shared TileBuilder, and each pick raises that rate, so later picks move
 * on to other creatures. The context menu methods gather child elements, give them ids, and save
 * or rebuild the tile's block map.
 */
using System.Collections.Generic;
using UnityEngine;

public class Tile : AObject {

	public string id = "tile";
	public int cols = 20;
	public int rows = 22;
	public Town[] towns;
	public Castle[] castles;
	public Crypt[] crypts;
	public BarrackPoint[] barracks;
	public Item[] items;
	public GangSpawner[] gangs;
	public Capital capital;
	public MagicGuild magicGuild;
	public List<Barrack> barracksPrefabs;
	public List<Creature> cryptCreatures;
	public Transform landscapeRoot;
	public Transform environmentRoot;
	public int[] map;

	WorldBuilder builderReference;

	/// <summary>
	/// PlayerPrefs key for this tile's saved barrack prefab indices; it depends on the player id
	/// and the tile id, so tiles sharing an id share the saved picks.
	/// </summary>
	string BARRACKS { get { return string.Format("player.{0}.tile.{1}.barracks", Player.id, id); }}

	string CRYPTS { get { return string.Format("player.{0}.tile.{1}.crypts", Player.id, id); }}

	/// <summary>
	/// Looks up the WorldBuilder on first use and caches it in builderReference for later calls.
	/// </summary>
	WorldBuilder worldBuilder {
		get {
			if (builderReference == null) {
				builderReference = WorldBuilder.Find();
			}
			return builderReference;
		}
	}

	/// <summary>
	/// Clones this tile prefab at point with no rotation and sets the clone's parent.
	/// </summary>
	public Tile Instantiate(Vector3 point, Transform parent) {
		Tile instance = Instantiate(this, point, Quaternion.identity) as Tile;

		instance.parent = parent;

		return instance;
	}

	/// <summary>
	/// The steps run in this order so that barracks add their creatures to the builder's rates
	/// before crypts choose, and earlier tiles' picks shape later ones through the same builder.
	/// </summary>
	public void Init(TileBuilder tileBuilder, int zone = 0) {
		InitTowns(tileBuilder);
		InitItems(tileBuilder);
		InitCastles(tileBuilder);
		InitBarracks(tileBuilder, zone);
		InitGangs(tileBuilder);
		InitCrypts(tileBuilder);
		InitMagicGuild(tileBuilder);
	}

	void InitTowns(TileBuilder tileBuilder) {
		for (int i = 0; i < towns.Length; i++) {
			towns[i].name = tileBuilder.GetTownName();
		}
	}

	void InitItems(TileBuilder tileBuilder) {
		for (int i = 0; i < items.Length; i++) {
			Chest chest = items[i] as Chest;
			if (chest != null) {
				// The rate is 0 near the builder and 1 at maxRange or farther, so chests farther
				// out take later entries of the gold table.
				var rate = tileBuilder.GetRateByPoint(chest.position);
				chest.gold = tileBuilder.chestsGold.GetGold(rate);
			}
		}
	}

	void InitCastles(TileBuilder tileBuilder) {
		for (int i = 0; i < castles.Length; i++) {
			Castle castle = castles[i];
			var rate = tileBuilder.GetRateByPoint(castle.position);

			castle.name = tileBuilder.GetCastleName();
			castle.level = tileBuilder.castleDifficulty.GetLevel(rate);
			castle.leadership = tileBuilder.castleDifficulty.GetLeadership(rate);
			float leadership = castle.leadership;
			// The reward is rounded to multiples of 50 below 1000 leadership and of 100 above; 730
			// gives 14.6, rounded to 15, so 750, and 1240 gives 12.4, rounded to 12, so 1200.
			if (leadership < 1000f) {
				castle.reward = Mathf.RoundToInt(leadership / 50f) * 50;
			} else {
				castle.reward = Mathf.RoundToInt(leadership / 100f) * 100;
			}
		}
	}

	void InitBarracks(TileBuilder tileBuilder, int zone) {
		if (PlayerPrefs.HasKey(BARRACKS)) {
			// The saved indices point into barracksPrefabs. The loop stops at the shorter of the
			// saved list and the barrack points, and the builder's creature rates are not raised
			// on this path.
			int[] indices = PlayerPrefsX.GetIntArray(BARRACKS);
			for (var i = 0; i < indices.Length && i < barracks.Length; i++) {
				Barrack prefab = barracksPrefabs[indices[i]];
				BarrackPoint barrackElement = barracks[i];
				prefab.Instantiate(barrackElement.id, barrackElement.position, barrackElement.rotation, goTransform);
			}
		} else {
			int[] indices = new int[barracks.Length];
			var datasourceList = new List<Barrack>();
			var comparer = new BarrackComparer(tileBuilder);

			// Only prefabs whose creature is listed in the builder's population with a minZone at
			// or below this zone are candidates.
			for (int i = 0; i < barracksPrefabs.Count; i++) {
				Barrack prefab = barracksPrefabs[i];
				if (tileBuilder.CheckAvailability(prefab.creature, zone) == true) {
					datasourceList.Add(prefab);
				}
			}
			
			for (int i = 0; i < barracks.Length; i++) {
				Barrack prefab = GetRandomBarrack(datasourceList, comparer);
				BarrackPoint barrackElement = barracks[i];
				
				// Each chosen prefab's creature is added to the builder's rates right after the
				// pick, so the next point's sort puts it later and a different, less used creature
				// tends to win.
				indices[i] = barracksPrefabs.IndexOf(prefab);
				tileBuilder.AddCreature(prefab.creature);
				prefab.Instantiate(barrackElement.id, barrackElement.position, barrackElement.rotation, goTransform);
			}
			
			PlayerPrefsX.SetIntArray(BARRACKS, indices);
		}
	}

	/// <summary>
	/// Sorts the list by accumulated creature rate, lowest first, then picks at random among the
	/// leading run tied with the first entry. With rates 0, 0, 5, upper ends at 1 and
	/// Random.Range(0, 2) returns index 0 or 1. An empty list is not handled.
	/// </summary>
	Barrack GetRandomBarrack(List<Barrack> list, BarrackComparer comparer) {
		list.Sort(comparer);

		int upper = 0;
		for (int i = 1; i < list.Count; i++) {
			if (comparer.Equel(list[i - 1], list[i]) == true) {
				upper = i;
			} else {
				break;
			}
		}

		return upper > 0 ? list[Random.Range(0, upper + 1)] : list[0];
	}

	/// <summary>
	/// Same lowest-rate tie pick as GetRandomBarrack, applied to crypt creatures.
	/// </summary>
	Creature GetRandomCreature(List<Creature> list, CreatureComparer comparer) {
		list.Sort(comparer);
		
		int upper = 0;
		for (int i = 1; i < list.Count; i++) {
			if (comparer.Equel(list[i - 1], list[i]) == true) {
				upper = i;
			} else {
				break;
			}
		}
		
		return upper > 0 ? list[Random.Range(0, upper + 1)] : list[0];
	}

	void InitGangs(TileBuilder tileBuilder) {
		for (int i = 0; i < gangs.Length; i++) {
			GangSpawner gangSpawner = gangs[i];
			var rate = tileBuilder.GetRateByPoint(gangSpawner.position);

			gangSpawner.level = tileBuilder.gangDifficulty.GetLevel(rate);
			gangSpawner.leadership = tileBuilder.gangDifficulty.GetLeadership(rate);
			gangSpawner.magicPower = tileBuilder.gangDifficulty.GetMagicPower(rate);
			// The reward comes from the leadership just computed, so it must be set after
			// leadership.
			gangSpawner.reward = tileBuilder.gangDifficulty.GetReward(gangSpawner.leadership);
		}
	}

	void InitCrypts(TileBuilder tileBuilder) {
		// Name, level and leadership are recomputed on both paths because they come from the
		// position and the name counter. Only the creature comes from the save, and only for
		// crypts that have a saved index.
		if (PlayerPrefs.HasKey(CRYPTS)) {
			int[] indices = PlayerPrefsX.GetIntArray(CRYPTS);
			for (int i = 0; i < crypts.Length; i++) {
				Crypt crypt = crypts[i];
				var rate = tileBuilder.GetRateByPoint(crypt.position);

				crypt.name = tileBuilder.GetCryptName();
				crypt.level = tileBuilder.cryptDifficulty.GetLevel(rate);
				crypt.leadership = tileBuilder.cryptDifficulty.GetLeadership(rate);

				if (i < indices.Length) {
					Creature creature = cryptCreatures[indices[i]];
					TileBuilder.Population population = tileBuilder.GetPopulation(creature);

					crypt.barrack.creature = population.creature;
					crypt.barrack.startPopulation = population.startPopulation;
					crypt.barrack.growthPerWeek = population.growthPerWeek;
					crypt.barrack.maxPopulation = population.maxPopulation;
				}
			}
		} else {
			int[] indices = new int[crypts.Length];
			// The candidate list is copied so that sorting it leaves cryptCreatures in its order,
			// which the saved indices refer to.
			var datasourceList = new List<Creature>(cryptCreatures);
			var comparer = new CreatureComparer(tileBuilder);

			for (int i = 0; i < crypts.Length; i++) {
				Crypt crypt = crypts[i];
				var rate = tileBuilder.GetRateByPoint(crypt.position);

				crypt.name = tileBuilder.GetCryptName();
				crypt.level = tileBuilder.cryptDifficulty.GetLevel(rate);
				crypt.leadership = tileBuilder.cryptDifficulty.GetLeadership(rate);

				Creature creature = GetRandomCreature(datasourceList, comparer);
				TileBuilder.Population population = tileBuilder.GetPopulation(creature);

				crypt.barrack.creature = population.creature;
				crypt.barrack.startPopulation = population.startPopulation;
				crypt.barrack.growthPerWeek = population.growthPerWeek;
				crypt.barrack.maxPopulation = population.maxPopulation;

				tileBuilder.AddCreature(creature);
				indices[i] = cryptCreatures.IndexOf(creature);
			}
			
			PlayerPrefsX.SetIntArray(CRYPTS, indices);
		}
	}

	void InitMagicGuild(TileBuilder tileBuilder) {
		if (magicGuild != null) {
			// The builder's scrolls are copied and sorted by how often they were handed out,
			// fewest first. The two least used go to this guild, and AddScrolls counts them so the
			// next guild tends to get others. At least two scrolls are needed.
			var copy = new List<MagicScroll>(tileBuilder.magicScrolls);
			copy.Sort(new ScrollComparer(tileBuilder));
			
			MagicScroll scroll1 = copy[0];
			MagicScroll scroll2 = copy[1];

			tileBuilder.AddScrolls(scroll1, scroll2);
			magicGuild.scrolls = new MagicScroll[] {scroll1, scroll2};
		}
	}

	#region MonoBehaviour
	/// <summary>
	/// Editor command: collects the child elements and gives each an id built from the tile id and
	/// its index, such as tile.town0 or tile.crypt2.
	/// </summary>
	[ContextMenu("Gather Elements")]
	void GatherElements() {
		towns = GetComponentsInChildren<Town>();
		castles = GetComponentsInChildren<Castle>();
		crypts = GetComponentsInChildren<Crypt>();
		barracks = GetComponentsInChildren<BarrackPoint>();
		gangs = GetComponentsInChildren<GangSpawner>();
		items = GetComponentsInChildren<Item>();
		capital = GetComponentInChildren<Capital>();
		magicGuild = GetComponentInChildren<MagicGuild>();

		if (magicGuild != null) {
			magicGuild.id = string.Format("{0}.guild", id);
		}
		
		for (int i = 0; i < towns.Length; i++) {
			towns[i].id = string.Format("{0}.town{1}", id, i);
		}

		for (int i = 0; i < castles.Length; i++) {
			castles[i].id = string.Format("{0}.castle{1}", id, i);
		}

		for (int i = 0; i < crypts.Length; i++) {
			crypts[i].id = string.Format("{0}.crypt{1}", id, i);
		}

		for (int i = 0; i < barracks.Length; i++) {
			barracks[i].id = string.Format("{0}.barrack{1}", id, i);
		}

		for (int i = 0; i < gangs.Length; i++) {
			gangs[i].id = string.Format("{0}.gang{1}", id, i);
		}

		for (int i = 0; i < items.Length; i++) {
			items[i].id = string.Format("{0}.item{1}", id, i);
		}
	}

	/// <summary>
	/// Editor command: destroys the GameObjects of all gathered elements and of the magic guild.
	/// </summary>
	[ContextMenu("Clear Elements")]
	void ClearElements() {
		foreach (Town item in towns) {
			DestroyImmediate(item.gameObject);
		}
		
		foreach (Castle item in castles) {
			DestroyImmediate(item.gameObject);
		}
		
		foreach (Crypt item in crypts) {
			DestroyImmediate(item.gameObject);
		}
		
		foreach (BarrackPoint item in barracks) {
			DestroyImmediate(item.gameObject);
		}

		foreach (GangSpawner item in gangs) {
			DestroyImmediate(item.gameObject);
		}

		foreach (Item item in items) {
			DestroyImmediate(item.gameObject);
		}

		if (magicGuild != null) {
			DestroyImmediate(magicGuild.gameObject);
		}
	}

	/// <summary>
	/// Editor command: rebuilds map with one cell per column and row, 440 cells by default. Blocks
	/// are written first with assignment and obstacles are then added onto their cells, so a cell
	/// holds its block mask plus any obstacle mask. Doing the obstacles first would lose their
	/// masks.
	/// </summary>
	[ContextMenu("Save Tile")]
	void Save() {
		map = new int[cols * rows];
		WorldBlock[] blocks = GetComponentsInChildren<WorldBlock>();

		foreach (var item in blocks) {
			map[item.location.GetIndex(cols)] = worldBuilder.GetBlockMask(item);
		}

		Obstacle[] obstacles = GetComponentsInChildren<Obstacle>();

		foreach (var item in obstacles) {
			map[item.location.GetIndex(cols)] += worldBuilder.GetObstacleMask(item);
		}
	}

	[ContextMenu("Build Tile")]
	void BuildWorld() {
		ClearWorld();
		
		for (int i = 0; i < map.Length; i++) {
			Vector3 location = position + new World.Location(i % cols, i / cols).position;
			worldBuilder.RenderBlock(map[i], location, landscapeRoot, environmentRoot);
		}
	}

	[ContextMenu("Clear Tile")]
	void ClearWorld() {
		// DestroyImmediate removes the child at once, so childCount shrinks and the loop ends once
		// the root is empty.
		while (landscapeRoot.childCount > 0) {
			DestroyImmediate(landscapeRoot.GetChild(0).gameObject);
		}
		
		while (environmentRoot.childCount > 0) {
			DestroyImmediate(environmentRoot.GetChild(0).gameObject);
		}
	}
	
	void OnDrawGizmos() {
		Vector3 size = new Vector3(cols * 2f + 1f, 0, rows * World.Z_OFFSET + 0.5773503f);
		Gizmos.color = Color.blue;
		Gizmos.DrawWireCube(position + size / 2 + Vector3.left * 2 + Vector3.back * World.Z_OFFSET * 2f / 3f, size);
	}

	[ContextMenu("Fix barracks id")]
	void FixBarrakIDs() {
		for (int i = 0; i < castles.Length; i++) {
			castles[i].barrack.id = castles[i].id;
		}

		for (int i = 0; i < crypts.Length; i++) {
			crypts[i].barrack.id = crypts[i].id;
		}
	}
	#endregion

	/// <summary>
	/// Orders barracks by their creature's accumulated rate in the builder, lowest first. Equel
	/// reports whether two rates tie.
	/// </summary>
	class BarrackComparer: Comparer<Barrack> {
		
		public TileBuilder builder;
		
		public BarrackComparer(TileBuilder builder) {
			this.builder = builder;
		}
		
		public bool Equel(Barrack a, Barrack b) {
			return builder.GetCreatureRate(a.creature) == builder.GetCreatureRate(b.creature);
		}
		
		public override int Compare(Barrack a, Barrack b) {
			var aRate = builder.GetCreatureRate(a.creature);
			var bRate = builder.GetCreatureRate(b.creature);
			
			return aRate < bRate ? -1 : aRate > bRate ? 1 : 0;
		}
	}

	class CreatureComparer: Comparer<Creature> {
		
		public TileBuilder builder;
		
		public CreatureComparer(TileBuilder builder) {
			this.builder = builder;
		}
		
		public bool Equel(Creature a, Creature b) {
			return builder.GetCreatureRate(a) == builder.GetCreatureRate(b);
		}
		
		public override int Compare(Creature a, Creature b) {
			var aRate = builder.GetCreatureRate(a);
			var bRate = builder.GetCreatureRate(b);
			
			return aRate < bRate ? -1 : aRate > bRate ? 1 : 0;
		}
	}

	/// <summary>
	/// Orders scrolls by how many times the builder has handed them out.
	/// </summary>
	class ScrollComparer: Comparer<MagicScroll> {
		
		public TileBuilder builder;
		
		public ScrollComparer(TileBuilder builder) {
			this.builder = builder;
		}
		
		public override int Compare(MagicScroll a, MagicScroll b) {
			var aRate = builder.GetScrollCount(a);
			var bRate = builder.GetScrollCount(b);
			
			return aRate < bRate ? -1 : aRate > bRate ? 1 : 0;
		}
	}
}
