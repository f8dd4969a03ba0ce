/*
 * Checks that a new player's world is built at random from tiles and rebuilt the same from what
 * was saved. Tiles replaces the scene's map provider with a TileBuilder. Tile makes each 3x2 tile
 * with one town, castle or barrack point, and Describe condenses the resulting sites into one
 * sortable string. The test loads twice with different random seeds and compares the strings.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>J11: a new player's world is made from random tiles by TileBuilder and made again from the saved choices.</summary>
public class WorldGenerationTests : EngineTest
{
	/// <summary>Replaces the scene's text map with a TileBuilder of 3x2 tiles: a town, a castle or a barrack point on each.</summary>
	static void Tiles()
	{
		Transform prefabs = WorldMapScene.prefabs;
		var barracks = new System.Collections.Generic.List<Barrack>();
		TileBuilder builder = SceneKit.Add<TileBuilder>("TileBuilder", null);
		builder.world = World.Find();
		builder.maxRange = 12;
		builder.castleDifficulty.minLevel = 1;
		builder.castleDifficulty.maxLevel = 3;
		// A straight line from (0,0) to (1,1) with slopes of 1, so the curve's value equals its
		// input. The easy leadership curve reuses it.
		builder.castleDifficulty.levelCurve = new AnimationCurve(new Keyframe(0, 0, 1, 1), new Keyframe(1, 1, 1, 1));
		builder.castleDifficulty.maxLeadership = 800;
		builder.castleDifficulty.easyLeadershipCruve = builder.castleDifficulty.levelCurve;
		foreach (Creature creature in CreatureResource.Find().creatures.Take(2))
		{
			// The first two creatures each get a population entry and a barrack prefab, which
			// every tile takes as its barrack prefabs.
			builder.population = builder.population.Append(new TileBuilder.Population { creature = creature, rate = 1, startPopulation = 5 }).ToArray();
			Barrack barrack = SceneKit.Add<Barrack>(creature.name + "Barrack", prefabs);
			barrack.creature = creature;
			barracks.Add(barrack);
		}
		// Four sets of distinct tiles, as many as each scheme takes from them (1, 2, 3 and 3).
		builder.sets = new[] { 1, 2, 3, 3 }.Select((count, set) => new TileBuilder.TileSet {
			tiles = Enumerable.Range(0, count).Select(i => Tile("Tile" + set + i, (set + i) % 3, barracks)).ToArray() }).ToArray();
		// Kind is (set + i) % 3. Set 0 holds a town, set 1 a castle and a barrack point, set 2 a
		// barrack point, a town and a castle, and set 3 a town, a castle and a barrack point.
		builder.tilePrefabs.AddRange(builder.sets.SelectMany(set => set.tiles));
		WorldBuilder.Find().mapProvider = builder;
	}

	static Tile Tile(string id, int kind, System.Collections.Generic.List<Barrack> barracks)
	{
		Tile tile = SceneKit.Add<Tile>(id, null);
		tile.id = id;
		tile.cols = 3;
		tile.rows = 2;
		// All six cells of the 3x2 tile hold the value 1.
		tile.map = Enumerable.Repeat(1, 6).ToArray();
		Vector3 at = WorldMapScene.At(1, 1);
		if (kind == 0) SceneKit.Add<Town>("Town", tile.goTransform, at);
		else if (kind == 1) SceneKit.Fill(SceneKit.Add<Castle>("Castle", tile.goTransform, at));
		else SceneKit.Add<BarrackPoint>("BarrackPoint", tile.goTransform, at);
		tile.barracksPrefabs = barracks;
		EditorCommandsTests.Menu(tile, "Gather Elements");
		tile.parent = WorldMapScene.prefabs;
		return tile;
	}

	static string Describe()
	{
		// Towns, castles and barracks sorted by id and joined with "; ". Castle levels and barrack
		// creatures are included, so any change in the rolled difficulty or creature shows as a
		// different string.
		return string.Join("; ", Object.FindObjectsOfType(typeof(InteractiveElement)).Cast<InteractiveElement>()
			.Where(e => e is Town || e is Castle || e is Barrack).OrderBy(e => e.id)
			.Select(e => e.id + " " + e.name + (e is Castle c ? " level " + c.level : "") + (e is Barrack b ? " " + b.creature.name : "")));
	}

	[Fact]
	public void NewPlayerGetsARandomWorldThatIsRebuiltFromItsSavedChoices()
	{
		// Seed 3 fixes the first world. The second load uses seed 11 and must still describe the
		// same nine sites, so the world comes from the saved choices rather than a new roll.
		Random.seed = 3;
		WorldMapScene.Load(Tiles);
		string world = Describe();
		Assert.Equal(9, world.Split(';').Length);
		Assert.Contains("Tile00.town0 Bayside", world);

		Random.seed = 11;
		WorldMapScene.Load(Tiles);
		Assert.Equal(world, Describe());
	}
}
