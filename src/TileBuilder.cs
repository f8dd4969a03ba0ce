/*
 * Lays out the world map as a 3 by 3 grid of tiles and serves as the shared state that the tiles
 * read while they fill themselves. GetMap either restores the saved tile prefab indices or picks a
 * random scheme, which assigns a tile set to each grid cell, and draws a tile from that set. Each
 * tile is instantiated, initialised with this builder and copied into the world's block map. Name
 * counters, creature rates and scroll counts build up across the tiles of one GetMap, so tiles
 * initialised later see the choices of earlier ones.
 */
using System.Collections.Generic;
using UnityEngine;

public class TileBuilder : WorldMapProvider {

	const int SCHEME_COUNT = 5;
	const int COLS = 3;
	const int ROWS = 3;

	public List<Tile> tilePrefabs;
	public TileSet[] sets;
	public DifficultyParam gangDifficulty;
	public DifficultyParam castleDifficulty;
	public DifficultyParam cryptDifficulty;
	public ChestsGold chestsGold;
	public Population[] population;
	public MagicScroll[] magicScrolls;
	public float minRange;
	public float maxRange;
	public int xOffset;
	public int yOffset;
	public World world;

	/// <summary>
	/// Five schemes of nine entries, read row by row. Each entry is an index into sets for that
	/// grid cell.
	/// </summary>
	int[,] schemes = {
		{0, 2, 2, 
		 1, 1, 2,
		 3, 3, 3},
		 
		{0, 2, 2,
		 1, 2, 3,
		 1, 3, 3},
		 
		{0, 2, 2,
		 1, 2, 1,
		 3, 3, 3},
		 
		{0, 1, 2,
		 1, 2, 2,
		 3, 3, 3},
		 
		{0, 1, 2,
		 3, 1, 2,
		 3, 3, 2}
	};

	string[] townNames = {
		"Bayside", "Faymont", "Valbridge", "Osthedge", "Fallpond", "Valnesse", "Woodcoast",
		"Spellmarsh", "Blacksea", "Seadell", "Wolfmill", "Freyley", "Witchhill", "Byice",
		"Marshdell", "Norpond", "Coldelf", "Dorland", "Stonefall", "Roseham", "Goldness",
		"Valhill", "Faymoor", "Glasslake", "Woodlea", "Janedge", "Fayhill", "Highdale",
		"Ostbank", "Snowbay"
	};

	string[] castleNames = {
		"Uzare", "Hyppus", "Duvock", "Pryham", "Galsop", "Byfield", "Bourgh",
		"Seanton", "Lardel", "Ashedge", "Azram", "Faxis", "Irok", "Jahn", "Endryx",
		"Basefit", "Goobare", "Lorshe", "Xelox", "Vutar", "Nyre", "Vista", "Edgeham",
		"Laeves", "Aelbank", "Newoak", "Bacre", "Parlton", "Calber", "Portam"
	};

	string[] cryptsNames = {
		"Sane", "Amush", "Kapda", "Khizarg", "Mifo", "Manin", "Ancas", "Ulama", "Nexpar",
		"Nesoth", "Fancu", "Gosu", "Ronti", "Nexpar", "Nain", "Xymo", "Zadrac", "Vresa",
		"Dreshan", "Thantul", "Kon", "Lodan", "Shual", "Mondrag", "Ixa", "Vedresh",
		"Sauca", "Moganor", "Berud", "Basbel", "Grorn", "Margu", "Imas", "Hecell",
		"Bemas", "Drarak", "Aresh", "Rakle", "Ashva", "Amfo"
	};

	/// <summary>
	/// Running counters for the name lists; the modulo in the getters wraps them, so the 31st town
	/// gets the first name again.
	/// </summary>
	int townNameIndex;
	int castleNameIndex;
	int cryptNameIndex;

	static string TILES { get { return string.Format("player.{0}.builder.tiles", Player.id); }}
	
	static string SEED { get { return string.Format("player.{0}.builder.seed", Player.id); }}

	#region WorldMapProvider
	/// <summary>
	/// The player's difficulty is copied into the three difficulty parameter sets first, so the
	/// leadership curves chosen below match it.
	/// </summary>
	public override int[] GetMap() {

		int difficulty = Player.difficulty;
		gangDifficulty.difficulty = difficulty;
		castleDifficulty.difficulty = difficulty;
		cryptDifficulty.difficulty = difficulty;

		int[] map = new int[world.cols * world.rows];

		if (PlayerPrefs.HasKey(TILES)) {
			int[] tiles = PlayerPrefsX.GetIntArray(TILES);
			for (int i = 0; i < tiles.Length; i++) {
				// Grid cell i sits at row i / 3 and column i % 3. Its zone is the larger of the
				// two, so cell 5 is row 1, column 2, in zone 2, and cell 0 is zone 0.
				int row = i / ROWS;
				int col = i - row * ROWS;
				Tile prefab = tilePrefabs[tiles[i]];
				InitTile(prefab, xOffset + col * prefab.cols, yOffset + row * prefab.rows, map, Mathf.Max(col, row));
			}
		} else {
			// Random.Range with ints excludes the upper bound, so this picks scheme 0 to 4.
			int[] scheme = GetScheme(Random.Range(0, SCHEME_COUNT));
			int[] result = new int[scheme.Length];
			
			for (int i = 0; i < scheme.Length; i++) {
				int row = i / ROWS;
				int col = i - row * ROWS;
				TileSet set = sets[scheme[i]];
				Tile prefab = set.randomTile;

				// The prefab indices are saved so that the next GetMap rebuilds the same tiles.
				result[i] = tilePrefabs.IndexOf(prefab);
				InitTile(prefab, xOffset + col * prefab.cols, yOffset + row * prefab.rows, map, Mathf.Max(col, row));
			}

			PlayerPrefsX.SetIntArray(TILES, result);
		}

		return map;
	}
	#endregion

	public string GetTownName() {
		return townNames[townNameIndex++ % townNames.Length];
	}

	public string GetCastleName() {
		return castleNames[castleNameIndex++ % castleNames.Length];
	}

	public string GetCryptName() {
		return cryptsNames[cryptNameIndex++ % cryptsNames.Length];
	}

	/// <summary>
	/// Clamps the distance from the builder to the range from minRange to maxRange and scales it to
	/// 0 to 1. With minRange 10 and maxRange 50, a distance of 30 gives 0.5, and anything closer
	/// than 10 gives 0.
	/// </summary>
	public float GetRateByPoint(Vector3 point) {
		return (Mathf.Clamp(Vector3.Distance(position, point), minRange, maxRange) - minRange) / (maxRange - minRange);
	}

	/// <summary>
	/// A creature is available only if it is listed in population and the zone reaches its minZone.
	/// The first matching entry decides.
	/// </summary>
	public bool CheckAvailability(Creature creature, int zone) {
		for (int i = 0; i < population.Length; i++) {
			if (population[i].creature == creature) {
				return zone >= population[i].minZone;
			}
		}
		return false;
	}

	/// <summary>
	/// Adds the creature's population rate to its accumulated rate, once for each matching entry.
	/// The tile comparers sort on this total.
	/// </summary>
	public void AddCreature(Creature creature) {
		for (int i = 0; i < population.Length; i++) {
			if (population[i].creature == creature) {
				if (creaturesRate.ContainsKey(creature) == true) {
					creaturesRate[creature] += population[i].rate;
				} else {
					creaturesRate.Add(creature, population[i].rate);
				}
			}
		}
	}

	public float GetCreatureRate(Creature creature) {
		return creaturesRate.ContainsKey(creature) ? creaturesRate[creature] : 0f;
	}

	public Population GetPopulation(Creature creature) {
		for (int i = 0; i < population.Length; i++) {
			if (population[i].creature == creature) {
				return population[i];
			}
		}
		return null;
	}

	public void AddScrolls(params MagicScroll[] scrolls) {
		for (int i = 0; i < scrolls.Length; i++) {
			MagicScroll scroll = scrolls[i];
			if (scrollCounts.ContainsKey(scroll) == true) {
				scrollCounts[scroll]++;
			} else {
				scrollCounts.Add(scroll, 1);
			}
		}
	}

	public float GetScrollCount(MagicScroll scroll) {
		return scrollCounts.ContainsKey(scroll) ? scrollCounts[scroll] : 0;
	}

	void InitTile(Tile tilePrefab, int x, int y, int[] map, int zone = 0) {
		
		Vector3 position = world.GetPosition(new World.Location(x, y));
		Tile tile = tilePrefab.Instantiate(position, goTransform);
		
		tile.Init(this, zone);
		
		InsertBlock(map, tile.map, x, y, tile.cols, tile.rows, world.cols, world.rows);
	}

	/// <summary>
	/// Copies a row-major block into the row-major map at an offset. Block cell (x, y) goes to map
	/// index xOffset + x + (yOffset + y) * mapWidth.
	/// </summary>
	void InsertBlock(int[] map, int[] block, int xOffset, int yOffset, int blockWidth, int blockHeight, int mapWidth, int mapHeight) {
		for (int x = 0; x < blockWidth; x++) {
			for (int y = 0; y < blockHeight; y++) {
				map[xOffset + x + (yOffset + y) * mapWidth] = block[y * blockWidth + x];
			}
		}
	}

	int[] GetScheme(int schemeIndex) {
		int[] result = new int[9];

		for (int i = 0; i < result.Length; i++) {
			result[i] = schemes[schemeIndex, i];
		}

		return result;
	}

	#region MonoBehaviour
	/// <summary>
	/// Besides drawing the two ranges, copies each creature's name into its population entry's name
	/// while the builder is selected in the editor.
	/// </summary>
	void OnDrawGizmosSelected () {
		Gizmos.color = Color.yellow;
		Gizmos.DrawWireSphere(position, minRange);
		Gizmos.DrawWireSphere(position, maxRange);

		for (int i = 0; i < population.Length; i++) {
			if (population[i].creature != null) {
				population[i].name = population[i].creature.name;
			}
		}
	}
	#endregion

	#region Nested
	[System.Serializable]
	public class TileSet {
		
		public string name;
		public Tile[] tiles;

		List<Tile> pool;

		/// <summary>
		/// Each call removes the drawn tile from the set's pool, which is made from tiles on first
		/// use, so one set does not give the same tile twice.
		/// </summary>
		public Tile randomTile {
			get {
				if (pool == null) {
					pool = new List<Tile>(tiles);
				}

				Tile tile = pool[Random.Range(0, pool.Count)];

				pool.Remove(tile);

				return tile;
			}
		}
	}

	[System.Serializable]
	public class DifficultyParam {
		
		public int minLevel;
		public int maxLevel;
		public AnimationCurve levelCurve;
		
		public float minLeadership;
		public float maxLeadership;
		public AnimationCurve easyLeadershipCruve;
		public AnimationCurve normalLeadershipCruve;
		public AnimationCurve hardLeadershipCruve;
		
		public int minMagicPower;
		public int maxMagicPower;
		public AnimationCurve magicPowerCruve;

		public int difficulty;
		public int[] rewards;

		/// <summary>
		/// Difficulty 1 chooses the normal curve and 2 the hard curve; any other value chooses the
		/// easy curve.
		/// </summary>
		public AnimationCurve leadershipCruve {
			get {
				switch(difficulty) {
				case 1: return normalLeadershipCruve;
				case 2: return hardLeadershipCruve;
				default: return easyLeadershipCruve;
				}
			}
		}

		public float GetLeadership(float t) {
			return Mathf.Round(Mathf.Lerp(minLeadership, maxLeadership, leadershipCruve.Evaluate(t)));
		}

		public int GetLevel(float t) {
			return Mathf.RoundToInt(Mathf.Lerp(minLevel, maxLevel, levelCurve.Evaluate(t)));
		}

		public int GetMagicPower(float t) {
			return Mathf.RoundToInt(Mathf.Lerp(minMagicPower, maxMagicPower, magicPowerCruve.Evaluate(t)));
		}

		/// <summary>
		/// Maps leadership as a fraction of maxLeadership onto the rewards array. With five
		/// rewards, half the maximum gives Lerp(0, 4, 0.5) = 2, so rewards[2]. Lerp clamps, so any
		/// value above the maximum gives the last reward.
		/// </summary>
		public int GetReward(float leadership) {
			return rewards[Mathf.RoundToInt(Mathf.Lerp(0f, rewards.Length - 1, leadership / maxLeadership))];
		}
	}

	[System.Serializable]
	public class Population {
		
		public string name = "None";
		public Creature creature;
		public float rate;
		public int minZone;
		public int startPopulation;
		public int growthPerWeek;
		public int maxPopulation;
	}

	[System.Serializable]
	public class ChestsGold {
		
		public AnimationCurve goldCurve;
		public int[] gold;

		/// <summary>
		/// The curve maps the distance rate to a position along the gold table, which is rounded to
		/// the nearest index.
		/// </summary>
		public int GetGold(float t) {
			return gold[Mathf.RoundToInt(Mathf.Lerp(0, gold.Length - 1, goldCurve.Evaluate(t)))];
		}
	}

	/// <summary>
	/// Creature rates and scroll counts build up across every tile that one builder initialises.
	/// </summary>
	public Dictionary<Creature, float> creaturesRate = new Dictionary<Creature, float>();
	public Dictionary<MagicScroll, int> scrollCounts = new Dictionary<MagicScroll, int>();
	#endregion
}
