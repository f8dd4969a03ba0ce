/*
 * Drives battle scenes with simulated taps and clicks, stepping the engine frame by frame, and
 * asserts on units, HUD dialogs, spells, walls and the end-of-battle statistics. Each test loads a
 * scene with BattleScene.Load, then waits for a player creature's turn or for some other condition
 * by stepping frames. Player turns are used either to act or to defend, and defending lets the
 * enemy's side play out. The scenario and HUD are looked up again on every access, so the helpers
 * follow whichever scene was loaded last.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class BattleTests : EngineTest
{
	/// <summary>
	/// Not cached, so after a second BattleScene.Load (as in J37) this reads the new scene's
	/// scenario.
	/// </summary>
	static BattleScenario scenario { get { return BattleScenario.Find(); } }
	static BattleHUD hud { get { return UIController.Find<BattleHUD>(); } }
	/// <summary>
	/// First throws if nothing matches, so a wrong name fails at once. With two matches, such as
	/// the two Swordsmen in J30, the faction picks one of them.
	/// </summary>
	static Creature Unit(string name, string faction = "Player") { return scenario.units.Cast<Creature>().First(u => u.name == name && u.faction == faction); }

	/// <summary>
	/// Checks done before each frame and stops as soon as it holds, after at most 400 frames. The
	/// final Assert turns a timeout into a failed test instead of a hang. done runs once per frame,
	/// so a predicate with side effects (DefendUntil's clicks) acts on every frame.
	/// </summary>
	static void Until(System.Func<bool> done)
	{
		for (int i = 0; i < 400 && !done(); i++) EngineHost.Frame();
		Assert.True(done());
	}

	/// <summary>Frames until the player's creature of that name has its turn.</summary>
	static void TurnOf(string name) { Until(() => scenario.activeUnit == Unit(name) && hud.show); }

	/// <summary>
	/// Always takes the first button of the magic page, whichever scroll the calling loop is on,
	/// then allows 20 frames for the spell to play out.
	/// </summary>
	static void Cast(Vector3 target)
	{
		Taps.Click(hud.magicButton);
		Taps.Click(hud.magicScreenDialog.pageView.buttons[0]);
		Taps.Tap(target);
		EngineHost.Frames(20);
	}

	/// <summary>The player's remaining creatures of this session defend.</summary>
	static void DefendAll() { while (scenario.activeUnit.faction == "Player") Taps.Click(hud.defenceButton); }

	/// <summary>Frames until done, the player's creatures defending whenever it is their turn.</summary>
	static void DefendUntil(System.Func<bool> done)
	{
		// Steps no frames itself; Until steps them, and this click runs before done is tested in
		// the same pass.
		Until(() => {
			// Clicks only while the HUD shows and a player unit is active, so enemy turns and
			// animations run untouched. DefendAll has no such guard: it reads activeUnit.faction
			// without a null check and steps no frames, so each of its clicks must hand the turn
			// on at once.
			if (hud.show && scenario.activeUnit != null && scenario.activeUnit.faction == "Player") Taps.Click(hud.defenceButton);
			return done();
		});
	}

	[Fact]
	public void J30_SetsUpABattle()
	{
		BattleScene.Load("3:10;0:4", p => p.AddArtifact(ArtifactType.Shield), tips: false);
		EngineHost.Frames(2);
		var world = (BattlefieldWorld)World.Find();
		var forest = scenario.settings[1];
		// Only the forest setting (index 1) is visible for this load, and every rock in it must be
		// an obstacle in the world grid.
		Assert.Equal(new[] { false, true, false }, scenario.settings.Select(s => s.show));
		var rocks = forest.GetComponentsInChildren<Obstacle>();
		Assert.NotEmpty(rocks);
		Assert.All(rocks, r => Assert.True(world.IsObstacle(r.position)));
		// No catapult in this battle, unlike J34's castle battle.
		Assert.Null(Object.FindObjectOfType(typeof(Catapult)));
		Assert.Equal(new[] { "Vampire", "Swordsman", "Swordsman", "Archer", "Orc" }, scenario.units.Select(u => u.name));
		Assert.Equal(new[] { 5, 20, 4, 10, 10 }, scenario.units.Cast<Creature>().Select(c => c.count));
		// Armor differs by faction: 4 for the player's Swordsman, whose player got a Shield in the
		// Load callback, and 0 for the enemy's.
		Assert.Equal(4, Unit("Swordsman").defenceLogic.armor);
		Assert.Equal(0, Unit("Swordsman", "Enemy").defenceLogic.armor);
		Assert.Equal(world.GetBlock<BattleFieldBlock>(Unit("Vampire").position), world.blocks[0 + 3 * 7]);
		Assert.Equal("BattleTheme", BackgroundSoundManager.Find().audioSource.clip.name);
		Assert.True(hud.tipsDialog.show);
		// No unit is active while the tips dialog is up. Two frames after Done, the Vampire gets
		// the first turn.
		Assert.Null(scenario.activeUnit);

		Taps.Click(hud.tipsDialog.doneButton);
		EngineHost.Frames(2);
		Assert.Equal("Vampire", scenario.activeUnit.name);
		Assert.True(hud.show);
		Assert.True(scenario.tips);
	}

	[Fact]
	public void J31_PlayersCreatureMovesAttacksShootsDrainsAndDefends()
	{
		BattleScene.Load("3:10");
		var world = (BattlefieldWorld)World.Find();
		var orc = Unit("Orc", "Enemy");
		var vampire = Unit("Vampire");
		int lowest = 5;
		// Tracks the Vampire's smallest count. The asserts expect it to dip to 4 during the attack
		// on the Orc, then climb back to 5.
		vampire.onCountUpdated += (c, n) => lowest = Mathf.Min(lowest, n);
		TurnOf("Vampire");
		Assert.True(world.GetBlock<BattleFieldBlock>(orc.position).gridRenderer.enabled);
		Taps.Tap(orc.position);
		TurnOf("Swordsman");
		Assert.True(orc.count < 10);
		Assert.Equal(4, lowest);
		Until(() => vampire.count == 5);

		var to = world.GetPosition(new World.Location(1, 2));
		Taps.Tap(to);
		TurnOf("Archer");
		Assert.Equal(to, Unit("Swordsman").position);
		int before = orc.count;
		((RangeAttack)Unit("Archer").attackLogic).mountSpawnDelay = orc.defenceLogic.delay = 0;
		Taps.Tap(orc.position);
		Until(() => orc.count < before);
		Assert.Equal(world.GetPosition(new World.Location(0, 1)), Unit("Archer").position);

		TurnOf("Vampire");
		// The defence flag set on the Vampire's turn is still set once the turn has passed to the
		// Swordsman.
		Taps.Click(hud.defenceButton);
		TurnOf("Swordsman");
		Assert.True(vampire.defenceLogic.defence);
	}

	[Fact]
	public void J32_CastsEachScrollOncePerSession()
	{
		var scrolls = new[] { "Lightning", "Heal", "Sleep", "Haste", "Slow", "Dispel" };
		var player = BattleScene.Load("1:20", p => { p.AddCreature(2, 20); foreach (var s in scrolls) p.AddScroll(s); });
		var orc = Unit("Archer", "Enemy");
		var vampire = Unit("Vampire");
		// For each scroll: cast it, check that it is used up and that its effect shows, then
		// expect a second cast in the same turn to be refused. Dispel ends the loop before that
		// second try.
		foreach (var scroll in MagicController.Find().scrolls) {
			TurnOf("Vampire");
			int count = orc.count;
			// orc holds the enemy Archer. Enemy-targeted scrolls go at it, all others at the
			// Vampire.
			Cast(scroll.target == MagicTarget.Enemies ? orc.position : vampire.position);
			TurnOf("Vampire");
			Assert.Equal(0, player.GetScrollCount(scroll.name));
			if (scroll.name == "Lightning") Assert.True(orc.count < count);
			if (scroll.name == "Sleep") Assert.True(orc.paralyze);
			if (scroll.name == "Haste") Assert.Equal(8, vampire.speed);
			if (scroll.name == "Dispel") break;

			Taps.Click(hud.magicButton);
			Taps.Click(hud.magicScreenDialog.pageView.buttons[0]);
			Assert.True(hud.infoDialog.show);
			Assert.Equal("You can cast a spell only once per turn.", hud.infoDialog.textLabel.text);
			// Escape closes the refusal and returns to the HUD. DefendAll then ends the player's
			// turns, so the next Vampire turn can cast again.
			Taps.Escape();
			Assert.True(hud.show);
			DefendAll();
		}
	}

	[Fact]
	public void J33_EnemyCastsItsOwnSpellsAndActs()
	{
		var scrolls = new[] { "Lightning", "Heal", "Sleep", "Haste", "Slow", "Dispel" };
		// After one round of defending, the test expects a Spark object, a moved Orc and a wounded
		// Swordsman, while each of the player's six scrolls is still at count 1.
		var player = BattleScene.Load("3:10;3:10", p => { foreach (var s in scrolls) p.AddScroll(s); }, magic: 2);
		var orc = Unit("Orc", "Enemy");
		var start = orc.position;
		TurnOf("Vampire");
		DefendAll();
		TurnOf("Vampire");
		Assert.NotNull(GameObject.Find("Spark"));
		Assert.NotEqual(start, orc.position);
		Assert.True(Unit("Swordsman").count < 20);
		Assert.All(scrolls, s => Assert.Equal(1, player.GetScrollCount(s)));
	}

	[Fact]
	public void J33_AnEnemyWithNothingToCastStillEndsItsTurn()
	{
		PlayerPrefs.SetString("player.0.army", "0:20;2:5");
		BattleScene.Load("1:10;3:10", magic: 1, setting: 0);
		var world = World.Find();
		// Blocks every Location(1, y) for y from 0 to 4. The battle only has to keep cycling past
		// session 2 within Until's 400 frames while the player defends.
		for (int y = 0; y < 5; y++) world.SetObstacle(world.GetPosition(new World.Location(1, y)));
		DefendUntil(() => scenario.turn.session > 2);
	}

	[Fact]
	public void J34_CatapultBreaksAWallFirstEachSession()
	{
		BattleScene.Load("3:10", type: Enemy.Type.Castle, setting: 2);
		var walls = scenario.settings[2].GetComponentsInChildren<DestroyableObstacle>();
		// A wall counts as broken once its model is hidden and its cell is no longer an obstacle.
		System.Func<int> broken = () => walls.Count(w => !w.model.show && !World.Find().IsObstacle(w.position));
		Assert.True(scenario.settings[2].show);
		Assert.Equal(5, walls.Length);
		Assert.NotNull(Object.FindObjectOfType(typeof(Catapult)));
		TurnOf("Vampire");
		// One wall is down before the Vampire's first turn and a second before its next turn, so a
		// wall breaks each session ahead of the player.
		Assert.Equal(1, broken());
		DefendAll();
		TurnOf("Vampire");
		Assert.Equal(2, broken());
	}

	[Fact]
	public void J35_InfoModeShowsATappedCreature()
	{
		BattleScene.Load("3:10");
		TurnOf("Vampire");
		Taps.Click(hud.infoButton);
		Assert.True(hud.infoButton.disable);
		// << binds tighter than &, so this tests bit 12 of the main camera's culling mask.
		Assert.NotEqual(0, Camera.main.cullingMask & 1 << 12);
		Taps.Tap(Unit("Orc", "Enemy").position);
		var dialog = hud.creatureInfoDialog;
		Assert.True(dialog.show);
		Assert.Equal(new[] { "Orc", "10/10", "3-3" }, new[] { dialog.titleLabel.text, dialog.countLabel.text, dialog.damageLabel.text });
		Taps.Click(dialog.doneButton);
		Assert.False(dialog.show);
		// Tapping Location(3, 0) leaves info mode, and the Vampire is still the active unit.
		Taps.Tap(World.Find().GetPosition(new World.Location(3, 0)));
		Assert.False(hud.infoButton.disable);
		Assert.Equal("Vampire", scenario.activeUnit.name);
	}

	[Fact]
	public void J36_SurrendersForATax()
	{
		var player = BattleScene.Load("3:10", p => p.money = 100);
		TurnOf("Vampire");
		// Escape on the HUD opens the same surrender dialog that the surrender button opens below.
		Taps.Escape();
		var dialog = hud.surrenderDialog;
		Assert.True(dialog.show);
		// The tax is 162, so with 100 gold the button is disabled. After money is raised to 200,
		// surrendering leaves 38 (200 - 162).
		Assert.Equal("162", dialog.goldLabel.text);
		Assert.True(dialog.surrenderButton.disable);
		Taps.Click(dialog.cancelButton);
		Assert.True(hud.show);

		player.money = 200;
		Taps.Click(hud.surrenderButton);
		Taps.Click(dialog.surrenderButton);
		Assert.Equal(38, player.money);
		var statistics = UIController.Find<Statistics>();
		Assert.True(statistics.show);
		Assert.Equal("DEFEATED", statistics.titleLabel.text);
		Taps.Click(statistics.doneButton);
		Assert.Equal(Player.State.Surrender, player.state);
		Assert.Equal("Map0", Application.loadedLevelName);
	}

	[Fact]
	public void J37_VictoryAndDefeatEndInStatisticsAndTheMap()
	{
		var player = BattleScene.Load("3:4");
		// Defend until some player troop has a loss, then attack the Orc to end the battle.
		DefendUntil(() => player.army.troops.Any(t => t.losses > 0));
		TurnOf("Vampire");
		Taps.Tap(Unit("Orc", "Enemy").position);
		var statistics = UIController.Find<Statistics>();
		Until(() => statistics.show);
		// The score of 5 and exp of 6 shown here are checked again on the player after Done.
		Assert.Equal(new[] { "VICTORY", "Score : 5", "Exp : +6", "1", "4" }, new[] { statistics.titleLabel.text, statistics.scoreLabel.text,
			statistics.expLabel.text, statistics.unitsInfoA[0].label.text, statistics.unitsInfoB[0].label.text });
		Taps.Click(statistics.doneButton);
		Assert.Equal("Map0", Application.loadedLevelName);
		Assert.Equal(Player.State.Victory, player.state);
		Assert.Equal(1, PlayerPrefs.GetInt("player." + Player.id + ".enemy.gang.defeated"));
		Assert.StartsWith("3:0;", PlayerPrefs.GetString(BattleScene.GANG_ARMY));
		Assert.Equal(new[] { 5, 6 }, new[] { player.score, player.battleExp });

		// A second battle in the same test: the player's Swordsman count is 19 here, and defending
		// throughout must end in defeat.
		player = BattleScene.Load("2:30");
		Assert.Equal(19, Unit("Swordsman").count);
		statistics = UIController.Find<Statistics>();
		DefendUntil(() => statistics.show);
		Assert.Equal("DEFEATED", statistics.titleLabel.text);
		Taps.Click(statistics.doneButton);
		Assert.Equal(Player.State.Defeat, player.state);
		// After the defeat, the saved army becomes the packed Army.peasants.
		Assert.Equal(Army.peasants.Pack(), PlayerPrefs.GetString("player." + Player.id + ".army"));
		Assert.Equal("Map0", Application.loadedLevelName);
	}
}
