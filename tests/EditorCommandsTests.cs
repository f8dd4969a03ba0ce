/*
 * Runs editor commands on a WorldBuilder the way the editor menu does: Menu finds the instance
 * method whose ContextMenu attribute carries the given menu name and invokes it. The test builds a
 * 3x2 world from a text map, checks the tiles and obstacles built, reads the map back, then clears
 * it.
 */
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>J38: the editor's [ContextMenu] commands, called by their menu names as the editor does.</summary>
public class EditorCommandsTests : EngineTest
{
	public static void Menu(object target, string item)
	{
		// Searches public and non-public instance methods. Single throws when no method, or more
		// than one, carries the name, and Invoke with null arguments needs a parameterless
		// command.
		MethodInfo command = target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
			.Single(m => m.GetCustomAttributes<ContextMenu>().Any(a => a.menuItem == item));
		command.Invoke(target, null);
	}

	[Fact]
	public void WorldBuilderBuildsClearsAndReadsBackATextMap()
	{
		// Masks: tile j is 1 + (j << 1); obstacle k at angle a adds (1 << 5) + (k << 7) + (a << 13).
		int grass = 1, sand = 1 + (1 << 1), tree = (1 << 5), treeTurned = (1 << 5) + (2 << 13);
		// Six entries for 3 columns by 2 rows. Entry 2 is 0 and builds no tile, so 5 tiles are
		// expected, and entries 1 and 4 carry obstacles, so 2 are expected. Entry 1, for example,
		// is 3 + 32 + 16384 = 16419.
		int[] map = { grass, sand + treeTurned, 0, grass, grass + tree, sand };
		WorldBuilder builder = null;
		EngineHost.Build(() =>
		{
			Transform prefabs = new GameObject("Prefabs").transform;
			prefabs.gameObject.SetActive(false);
			World world = new GameObject("World").AddComponent<World>();
			world.cols = 3;
			world.rows = 2;
			builder = new GameObject("WorldBuilder").AddComponent<WorldBuilder>();
			builder.world = world;
			builder.landscapeRoot = new GameObject("Landscape").transform;
			builder.environmentRoot = new GameObject("Environment").transform;
			builder.landscapePrefabs = new[] { Prefab<WorldBlock>("Grass", prefabs), Prefab<WorldBlock>("Sand", prefabs) };
			builder.obstaclePrefabs = new[] { Prefab<Obstacle>("Tree", prefabs) };
			FileMapProvider provider = builder.gameObject.AddComponent<FileMapProvider>();
			provider.mapSource = new TextAsset(string.Join(", ", map));
			builder.mapProvider = provider;
		});

		Menu(builder, "Build world");
		Assert.Equal(5, builder.landscapeRoot.childCount);
		Assert.Equal(2, builder.environmentRoot.childCount);
		Assert.Equal(new[] { "Sand", "Grass" }, builder.environmentRoot.Cast<Transform>()
			.Select(t => builder.GetWorldBlock(t.GetComponent<Obstacle>().location.GetIndex(3)).name));
		Assert.Equal(map, builder.GetMap());

		Menu(builder, "Clear World");
		Assert.Equal(0, builder.landscapeRoot.childCount + builder.environmentRoot.childCount);
		Assert.Equal(new int[6], builder.GetMap());
	}

	static T Prefab<T>(string name, Transform holder) where T : Component
	{
		GameObject go = new GameObject(name);
		go.transform.parent = holder;
		return go.AddComponent<T>();
	}
}
