/*
 * Tests exploration on the map: fog lifting, landscape and minimap marks, chests and map pieces,
 * boarding and leaving a ship, the spyglass and the tutorial tips. Each test builds the scene with
 * Load and an optional builder, drives it with Walk and taps, and reads the hero's cell and the
 * HUD. Some tests call Load a second time to check what the saved state keeps, such as opened
 * chests or the tip step.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static WorldMapScene;
using static SceneKit;

/// <summary>Exploring the world map ("Map1"): fog and landscape, pick-ups, ships, the spyglass and the tutorial tips.</summary>
public class WorldExplorationTests : EngineTest
{
	/// <summary>
	/// Looked up on each read, so it follows the hero of whichever scene Load last built.
	/// </summary>
	static Hero Hero { get { return Hero.Find(); } }
	static World.Location Cell { get { return World.Find().GetLocationInWorld(Hero.position); } }


	static World.Location Loc(Vector3 point) { return World.Find().GetLocationInWorld(point); }

	/// <summary>Whether a child of root (a shown fog particle, if root is the fog) stands on block (x, y).</summary>
	static bool On(Transform root, int x, int y)
	{
		// A child counts when its world position falls in cell (x, y). Children with a FogParticle
		// also need an enabled renderer, while any other child counts just by standing there.
		return root.Cast<Transform>().Any(t => Loc(t.position).Equals(new World.Location(x, y)) && (t.GetComponent<FogParticle>()?.meshRenderer.enabled ?? true));
	}

	[Fact]
	public void J12_FogLiftsAroundTheHeroTheLandAppearsAndTheMapsShowIt()
	{
		Load(() => {
			var town = Place<Town>("Camelot", 7, 2);
			MiniMap.Find().visibleRange = 5;
			MiniMap.Find().targets.Add(town);
		});
		Transform fog = FogOfWar.Find().goTransform, land = WorldBuilder.Find().landscapeRoot, tiles = WorldMap.Find().goTransform;
		var marks = MiniMap.Find().marks;
		// From the start, the cells (2,2) and (3,2) are already clear, while (5,2) is still
		// fogged. Landscape exists at (5,1) but not at (6,1).
		Assert.True(!On(fog, 2, 2) && !On(fog, 3, 2) && On(fog, 5, 2));
		Assert.True(On(land, 5, 1) && !On(land, 6, 1) && !On(tiles, 6, 2));
		Assert.DoesNotContain(marks, m => m.meshRenderer.enabled);

		Walk(5, 2);
		Assert.True(!On(fog, 5, 2) && !On(fog, 6, 2) && On(fog, 5, 5));
		Assert.True(On(land, 6, 1) && On(tiles, 6, 2));
		// With a visible range of 5, the walk east brings the town at (7,2) into the minimap's
		// range, and exactly one mark turns on.
		Assert.Single(marks, m => m.meshRenderer.enabled);

		var screen = (WorldMapScreen)hud.infoScreens[0];
		Taps.Click(hud.playerStatusBar.tabButtons[0]);
		Assert.True(screen.view.show);
		var mask = (Texture2D)screen.mapRenderer.material.GetTexture("_FogTex");
		Assert.Equal(Color.clear, mask.GetPixel(10, 3));
		Assert.Equal(Color.white, mask.GetPixel(4, 10));
		// While the world map screen is open, the walk toward (2,2) leaves the hero at (5,2).
		Walk(2, 2);
		Assert.Equal(new World.Location(5, 2), Cell);
	}

	/// <summary>A chest of 100 gold at (4,2), a chest of 50 at (6,5), a chest with a scroll at (4,4), a map piece at (2,4).</summary>
	static void Treasures()
	{
		Place<Chest>("Gold", 4, 2).gold = 100;
		Place<Chest>("Silver", 6, 5).gold = 50;
		Place<Chest>("Scroll", 4, 4).scroll = Add<MagicScroll>("Heal", prefabs);
		var piece = Place<MapPiece>("Piece", 2, 4);
		piece.model = Add<AObject>("Model", piece.goTransform, piece.position);
	}

	[Fact]
	public void J16_ChestsGiveGoldOrAScrollOnceAndAMapPieceJoinsTheGrailMap()
	{
		var player = Load(Treasures);
		var reward = hud.rewardDialog;
		Walk(4, 2);
		Assert.True(reward.show);
		// The second chest is opened while the first reward is still shown. Its reward shows after
		// the first is closed: 500 + 100 = 600, then + 50 = 650.
		InteractiveElement.Find<Chest>("Silver").Act(player); // a second take while the first is open
		Taps.Click(reward.doneButton);
		Assert.Equal(600, player.money);
		Taps.Click(reward.doneButton);
		Assert.Equal(650, player.money);
		Walk(4, 4);
		Taps.Click(reward.doneButton);
		Assert.Equal(1, player.GetScrollCount("Heal"));
		Walk(2, 4);
		Assert.True(reward.show);
		Taps.Click(reward.doneButton);
		Taps.Click(hud.playerStatusBar.tabButtons[1]);
		Assert.Single(((GrailMapScreen)hud.infoScreens[1]).puzzle.elements, e => !e.meshRenderer.enabled);

		// Loading again keeps the Gold chest opened and the money at 650. Chests are not
		// obstacles, so the hero stands on (4,2) without a new reward.
		player = Load(Treasures);
		Assert.True(InteractiveElement.Find<Chest>("Gold").opened);
		Walk(4, 2);
		Assert.Equal(new World.Location(4, 2), Cell);
		Assert.False(reward.show);
		Assert.Equal(650, player.money);
	}

	[Fact]
	public void J19_TheHeroBoardsASavedShipSailsTheSeaAndLandsAgain()
	{
		// The ship is loaded at (8,2) from its saved location.
		PlayerPrefs.SetString("player.0.ship.location", "8:2");
		Load();
		var ship = HeroController.Find().ship;
		Walk(8, 2);
		Assert.Same(ship, Hero.ship);
		Walk(9, 6);
		Assert.Equal(new World.Location(9, 6), Cell);
		Assert.Equal(new World.Location(9, 6), Loc(ship.position));
		int turn = WorldTime.Find().turn;
		// Leaving at (7,6) puts the hero on land and leaves the ship one cell east at (8,6), and
		// the turn count goes up. Boarding it again costs exactly one turn.
		Walk(7, 6, 0.1f);
		Assert.Null(Hero.ship);
		Assert.Equal(new World.Location(7, 6), Cell);
		Assert.Equal(new World.Location(8, 6), Loc(ship.position));
		Assert.True(WorldTime.Find().turn > turn);

		turn = WorldTime.Find().turn;
		Walk(8, 6);
		Assert.Same(ship, Hero.ship);
		Assert.Equal(turn + 1, WorldTime.Find().turn);
	}

	[Fact]
	public void J28_TheSpyglassTellsAboutATownOrShowsACastlesArmyAndTheNextTapWalksAgain()
	{
		// The saved army of Avalon is 7 of creature type 2, which the spyglass lists as 7 knights.
		PlayerPrefs.SetString("player.0.fortess.Avalon.army", "2:7");
		Load(() => {
			Place<Town>("Camelot", 5, 5).obstacle = true;
			Place<Castle>("Avalon", 6, 3).obstacle = true;
			var info = hud.infoDialog;
			info.creatureInfos = Enumerable.Range(0, 5).Select(i => SceneKit.Fill(Add<CreatureInfo>("Troop" + i, info.view.transform))).ToArray();
		});
		var dialog = hud.infoDialog;
		Taps.Click(hud.infoButton);
		Taps.Tap(At(5, 5));
		Assert.True(dialog.show);
		Assert.Equal("Town of Camelot", dialog.textLabel.text);
		Taps.Click(dialog.doneButton);
		Assert.False(dialog.show);

		Taps.Click(hud.infoButton);
		Taps.Tap(At(6, 3));
		Assert.Equal("Castle Avalon", dialog.nameLabel.text);
		Assert.Equal(new[] { "Knight", "7" }, new[] { dialog.creatureInfos[0].nameLabel.text, dialog.creatureInfos[0].countLabel.text });
		Taps.Escape();
		Assert.False(dialog.show);

		Taps.Click(hud.infoButton);
		// A spyglass tap on (4,2), which holds no site, opens nothing and hides the cursor, and
		// the next walk moves the hero normally.
		Taps.Tap(At(4, 2));
		Assert.False(dialog.show || HeroController.Find().cursor.visible);
		Walk(4, 2);
		Assert.Equal(new World.Location(4, 2), Cell);
	}

	static void Barracks()
	{
		var barrack = Place<Barrack>("Archers", 4, 2);
		barrack.obstacle = true;
		barrack.creature = CreatureResource.Find().creatures[1];
		((BarrackTip)Object.FindObjectOfType(typeof(BarrackTip))).barracks = new[] { barrack };
	}

	/// <summary>The tip the HUD shows (0 = none).</summary>
	static int Tip { get { return Enumerable.Range(0, 5).Single(i => hud.tips.transform.GetChild(i).GetComponent<UIView>().show); } }

	/// <summary>
	/// Counts every Pointer object in the scene; the tips test expects one while the hero heads for
	/// the barrack and none after.
	/// </summary>
	static int Arrows { get { return Object.FindObjectsOfType(typeof(Pointer)).Length; } }

	[Fact]
	public void J9_TipsLeadFromPathToMoveToBarrackToSpyglassAndKeepTheirStep()
	{
		// Tips go 1 at start, 2 after the first tap on the barrack, 3 after the second, and 4 once
		// the recruit dialog has been closed.
		Load(Barracks, tips: true);
		Assert.Equal(1, Tip);
		Assert.False(hud.infoButton.gameObject.activeSelf);
		Taps.Tap(At(4, 2));
		Assert.Equal(2, Tip);
		Taps.Tap(At(4, 2));
		Assert.Equal(3, Tip);
		Assert.Equal(1, Arrows);
		// Waits at most 200 frames for the hero to stop, then one more frame for the recruit
		// dialog to open.
		for (int i = 0; i < 200 && Hero.isMoving; i++) EngineHost.Frame();
		EngineHost.Frame();
		Assert.True(hud.recruitDialog.show);
		Assert.Equal(0, Arrows);
		Taps.Escape();
		Assert.Equal(4, Tip);

		// After a reload, the tips resume at step 4 with the spyglass button active. Clicking it
		// ends the tips.
		Load(Barracks, tips: true);
		Assert.Equal(4, Tip);
		Assert.True(hud.infoButton.gameObject.activeSelf);
		Taps.Click(hud.infoButton);
		Assert.Equal(0, Tip);
		Assert.True(((TipsController)Object.FindObjectOfType(typeof(TipsController))).done);
	}
}
