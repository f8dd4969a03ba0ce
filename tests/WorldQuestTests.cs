/*
 * Plays out gangs, the return from a lost battle and the grail quest on the world map. Each test
 * loads the scene with a callback that places spawners or map pieces before the map starts.
 * RecordBattle replaces the "Battle" scene with a recorder, so a test sees that a battle began and
 * stays on the map. Walk moves the hero one step at a time, and after each step the tests check
 * where each gang stands and what state it is in.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Gangs, the way back from a lost battle and the grail quest on the "Map1" scene.</summary>
public class WorldQuestTests : EngineTest
{
	static Hero Hero { get { return Hero.Find(); } }
	/// <summary>
	/// Cell takes any AObject, so the same helper locates the hero and the gangs.
	/// </summary>
	static World.Location Cell(AObject o) { return World.Find().GetLocationInWorld(o.position); }


	/// <summary>
	/// This stays null until the map loads the "Battle" scene. It is static, so RecordBattle must
	/// run again before each check that expects no battle.
	/// </summary>
	static string battle;

	/// <summary>Records the battle the map asks for instead of loading it.</summary>
	static void RecordBattle() { battle = null; EngineHost.RegisterScene("Battle", () => battle = Application.loadedLevelName); }

	/// <summary>
	/// The lookup returns null until the spawner has made the gang, as the first test asserts.
	/// </summary>
	static Gang Gang(string id) { return InteractiveElement.Find<Gang>(id); }

	static void Spawner(string id, int x, int y, float range)
	{
		var spawner = SceneKit.Add<GangSpawner>(id, null, WorldMapScene.At(x, y));
		spawner.id = id;
		spawner.spawnRange = range;
		// The spawner uses the scene's shared gang prefab. Settings changed on that prefab inside
		// a load callback, such as dynamic or join, apply to the gangs it makes.
		spawner.gangPrefab = WorldMapScene.gangPrefab;
	}

	[Fact]
	public void J23_AGangSpawnsNearTheHeroSleepsChasesGoesHomeAndAttacksWhenNextToHim()
	{
		RecordBattle();
		WorldMapScene.Load(() => Spawner("gang1", 7, 7, 6));
		Assert.Null(Gang("gang1"));
		WorldMapScene.Walk(4, 4);
		var gang = Gang("gang1");
		// The gang appears only once the hero reaches (4,4) and sleeps at its home cell (7,7). It
		// turns aggressive after the hero steps to (5,5) and back, moves to (6,6) toward him, and
		// goes home to sleep when he retreats to (1,1).
		Assert.Equal((new World.Location(7, 7), global::Gang.State.Sleep), (Cell(gang), gang.state));
		WorldMapScene.Walk(5, 5);
		WorldMapScene.Walk(4, 4);
		Assert.Equal(global::Gang.State.Aggressive, gang.state);
		WorldMapScene.Walk(3, 3);
		Assert.Equal(new World.Location(6, 6), Cell(gang));
		WorldMapScene.Walk(1, 1);
		Assert.Equal((new World.Location(7, 7), global::Gang.State.Sleep), (Cell(gang), gang.state));

		WorldMapScene.Walk(6, 6);
		// Stepping next to the gang starts the battle and saves gang1 as a Gang enemy under
		// "player.0.enemy".
		Assert.Equal("Battle", battle);
		var enemy = Enemy.Load("player.0.enemy");
		Assert.Equal(("gang1", global::Enemy.Type.Gang), (enemy.id, enemy.type));

		RecordBattle();
		// Deleting the saved location makes the reload start the hero from the map's start cell.
		PlayerPrefs.DeleteKey("player.0.hero.location");
		WorldMapScene.Load(() => { Spawner("gang2", 5, 1, 6); Spawner("gang3", 5, 3, 6); });
		WorldMapScene.Walk(3, 2);
		WorldMapScene.Walk(2, 2);
		WorldMapScene.Walk(1, 2);
		Assert.Equal((new World.Location(4, 3), false), (Cell(Gang("gang3")), Gang("gang3").movement.isMoving));

		// With dynamic turned off, gang4 stays at (3,3), and stepping onto its cell leads to a
		// battle.
		WorldMapScene.Load(() => { WorldMapScene.gangPrefab.dynamic = false; Spawner("gang4", 3, 3, 3); });
		WorldMapScene.Walk(3, 3);
		Assert.Equal("Battle", battle);
	}

	[Fact]
	public void J23_ADesertersOfferAcceptedAddsTheTroopAndRefusedStartsTheBattle()
	{
		RecordBattle();
		PlayerPrefs.SetString("player.0.gang.gang1.army", "0:2");
		PlayerPrefs.SetString("player.0.gang.gang2.army", "0:3");
		var player = WorldMapScene.Load(() => {
			WorldMapScene.gangPrefab.join = true;
			Spawner("gang1", 3, 3, 3);
			Spawner("gang2", 2, 6, 3);
		});
		var confirm = WorldMapScene.hud.confirmDialog;
		WorldMapScene.Walk(1, 2);
		Assert.True(confirm.show);
		// The join offer names the gang's army, 2 of type 0, which the label shows as Peasant.
		Assert.StartsWith("2 Peasant", confirm.textLabel.text);
		Gang("gang1").position = WorldMapScene.At(2, 3); // a step on, not yet placed in the world there
		Taps.Click(confirm.okButton);
		// Accepting adds the two to the type 0 troop (22 expected). It removes the gang from its
		// old cell and marks it defeated, all without a battle.
		Assert.Equal(22, player.army.troops.First(t => t.type == 0).count);
		Assert.Null(World.Find().GetElement(WorldMapScene.At(3, 3)));
		Assert.Equal(1, PlayerPrefs.GetInt("player.0.enemy.gang1.defeated"));
		Assert.Null(battle);

		WorldMapScene.Walk(2, 5);
		WorldMapScene.Walk(2, 4);
		Assert.StartsWith("3 Peasant", confirm.textLabel.text);
		// Refusing gang2's offer of 3 starts the battle and saves gang2 as the enemy.
		Taps.Click(confirm.cancelButton);
		Assert.Equal("Battle", battle);
		Assert.Equal("gang2", Enemy.Load("player.0.enemy").id);

		RecordBattle();
		// The army now has five troops, and gang3 offers type 1. In this case walking next to it
		// must still end in a battle.
		PlayerPrefs.SetString("player.0.army", "0:40;2:10;0:40;2:10;0:40");
		PlayerPrefs.SetString("player.0.gang.gang3.army", "1:2");
		WorldMapScene.Load(() => { WorldMapScene.gangPrefab.join = true; Spawner("gang3", 3, 3, 3); });
		WorldMapScene.Walk(3, 4);
		Assert.Equal("Battle", battle);
	}

	[Fact]
	public void J24_AfterALostOrSurrenderedBattleTheHeroIsBackAtTheStartAndDeathsAreCounted()
	{
		PlayerPrefs.SetInt("player.0.turn", 30);
		PlayerPrefs.SetString("player.0.hero.location", "5:5");
		PlayerPrefs.SetInt("player.0.battle.exp", 200);
		PlayerPrefs.SetInt("player.0.state", (int)Player.State.Defeat);
		var player = WorldMapScene.Load();
		var hud = WorldMapScene.hud;
		// The hero is back at (2,2) even though location 5:5 was saved.
		Assert.Equal(new World.Location(2, 2), Cell(Hero));
		Assert.True(hud.defeatDialog.show);
		Taps.Click(hud.defeatDialog.doneButton);
		Assert.False(hud.defeatDialog.show);
		// After a defeat, the deaths count rises to 1 and the rank reaches 1 from the 200
		// experience. The turn jumps from 30 to 70, and the report opens on week 1.
		Assert.Equal((1, 1, Player.State.None), (player.deaths, player.rank, player.state));
		Assert.Equal(70, WorldTime.Find().turn);
		Assert.Equal("Week #1", hud.weeklyReport.weekLabel.text);

		PlayerPrefs.SetInt("player.0.turn", 30);
		PlayerPrefs.SetInt("player.0.state", (int)Player.State.Surrender);
		player = WorldMapScene.Load();
		Assert.Equal(new World.Location(2, 2), Cell(Hero));
		Taps.Click(WorldMapScene.hud.defeatDialog.doneButton);
		// Deaths add up across loads, reaching 2, but a surrender leaves the turn at 30.
		Assert.Equal((2, Player.State.None), (player.deaths, player.state));
		Assert.Equal(30, WorldTime.Find().turn);
	}

	[Fact]
	public void J25_DaysLeftCountDownAndAtZeroTheQuestIsLost()
	{
		PlayerPrefs.SetInt("player.0.turn", 9989);
		WorldMapScene.Load();
		var hud = WorldMapScene.hud;
		// Turn 9989 leaves 2 days, and one step to (3,2) brings the label to 1 day.
		Assert.Equal("2 Days Left", hud.playerStatusBar.daysLabel.text);
		WorldMapScene.Walk(3, 2);
		Assert.Equal("1 Days Left", hud.playerStatusBar.daysLabel.text);
		Assert.False(hud.finalDialog.show);

		Taps.Click(hud.playerStatusBar.skipButton);
		// Confirming the wait dialog without moving the slider runs out the days and shows "Game
		// Over". The scenario is marked finished and no high score is recorded.
		Taps.Click(hud.waitDialog.doneButton);
		Assert.True(hud.finalDialog.show);
		Assert.Equal("Game Over", hud.finalDialog.titleLabel.text);
		Taps.Click(hud.finalDialog.doneButton);
		Assert.Equal("MainMenu", Application.loadedLevelName);
		Assert.True(WorldScenario.IsScenarioFinished(0));
		Assert.Equal(0, Highscores.count);
	}

	[Fact]
	public void J25_TheLastMapPieceRevealsTheGrailAndTakingItWinsTheGame()
	{
		// The value sets bits 1 through 24 and leaves bit 0 clear, so only one piece is left to
		// find.
		PlayerPrefs.SetInt("player.0.grail", (1 << 25) - 2);
		PlayerPrefs.SetInt("player.0.score", 1234);
		PlayerPrefs.SetInt("player.0.turn", 123);
		WorldMapScene.Load(() => {
			var piece = WorldMapScene.Place<MapPiece>("Piece1", 4, 2);
			piece.obstacle = true;
			piece.model = SceneKit.Add<AObject>("Model", piece.transform);
		});
		var hud = WorldMapScene.hud;
		var grailMap = ScreenController.Find<GrailMapScreen>();
		WorldMapScene.Walk(6, 6);
		Assert.Equal(new World.Location(6, 6), Cell(Hero));
		// Before the last piece is found, standing on (6,6) does not end the game.
		Assert.False(hud.finalDialog.show);

		WorldMapScene.Walk(4, 2);
		Assert.True(hud.rewardDialog.show);
		Taps.Click(hud.rewardDialog.doneButton);
		// Taking the piece at (4,2) shows the reward dialog and then the grail map screen.
		Assert.True(grailMap.view.show);
		Taps.Click(grailMap.doneButton);

		WorldMapScene.Walk(6, 6);
		Assert.True(hud.finalDialog.show);
		Assert.Equal("Victory", hud.finalDialog.titleLabel.text);
		Assert.Equal("Your score : 1234", hud.finalDialog.scoreLabel.text);
		// Reaching (6,6) now wins. The saved score of 1234 is shown and stored as the only high
		// score, at rank 0.
		var score = Highscores.GetSortScores().Single();
		Assert.Equal((1234, 0), (score.point, score.rank));
		Taps.Click(hud.finalDialog.doneButton);
		Assert.Equal("MainMenu", Application.loadedLevelName);
	}
}
