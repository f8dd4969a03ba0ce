/*
 * Runs the world map through the test host, one scenario per test. Each test seeds PlayerPrefs
 * keys, loads the scene, then taps, clicks or steps frames and checks the hero, the world time,
 * the player and the HUD dialogs. Hero and Cell look the hero up again on every access, so they
 * still work after a reload. Go and Wait hold the tap sequences that several tests share.
 * PlayerPrefs values outlast a scene load, which is how the quit test checks what was kept.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The world map's jobs on the "Map1" scene, from its start through taps and frames.</summary>
public class WorldMapTests : EngineTest
{
	static Hero Hero { get { return Hero.Find(); } }
	static World.Location Cell { get { return World.Find().GetLocationInWorld(Hero.position); } }

	/// <summary>Taps the path's end (x, y) and waits until the hero stands.</summary>
	static void Go(int x, int y)
	{
		Taps.Tap(WorldMapScene.At(x, y));
		// The loop stops after 200 frames, so a hero who never stands ends it and the asserts that
		// follow fail instead of the test hanging.
		for (int i = 0; i < 200 && Hero.isMoving; i++) EngineHost.Frame();
	}

	[Fact]
	public void J13_J7_HeroWalksATappedPathTurnByTurnAndKeepsItsPlaceAfterQuitting()
	{
		PlayerPrefs.SetInt("player.0.turn", 68);
		var player = WorldMapScene.Load();
		var time = WorldTime.Find();
		Assert.Equal(WorldMapScene.At(2, 2), Hero.position);

		// A first tap on a cell only marks the path: the cursor shows and the hero stays still.
		// The tap that Go makes on the same cell starts the walk.
		Taps.Tap(WorldMapScene.At(5, 2));
		Assert.True(Object.FindObjectOfType(typeof(Cursor)) is Cursor cursor && cursor.visible);
		Assert.False(Hero.isMoving);
		Go(5, 2);
		Assert.Equal(new World.Location(5, 2), Cell);
		// Walking three cells, from (2,2) to (5,2), takes the turn from 68 to 71, one turn per
		// cell.
		Assert.Equal(71, time.turn);
		Assert.Equal(new[] { 7, 1 }, new[] { time.days, time.weeks });
		Assert.Equal(Hero.position, player.position);

		// Escape opens the settings dialog, and quitting through the confirm dialog loads
		// MainMenu. The reload afterwards must bring back cell (5,2) and turn 71.
		Taps.Escape();
		Assert.True(WorldMapScene.hud.settingsDialog.show);
		Taps.Click(WorldMapScene.hud.settingsDialog.quitButton);
		Taps.Click(WorldMapScene.hud.confirmDialog.okButton);
		Assert.Equal("MainMenu", Application.loadedLevelName);

		WorldMapScene.Load();
		Assert.Equal(new World.Location(5, 2), Cell);
		Assert.Equal(71, WorldTime.Find().turn);
	}

	/// <summary>Clicks the wait dialog's slider at the value days (1..7) and confirms.</summary>
	static void Wait(int days)
	{
		var dialog = WorldMapScene.hud.waitDialog;
		Taps.Click(WorldMapScene.hud.playerStatusBar.skipButton);
		Assert.True(dialog.show);
		// The slider's centre stands for 4 days and each day is 30 units from it. Wait(1) clicks
		// 90 units left of the centre, and Wait(7) clicks 90 units right.
		Taps.Click(dialog.timeSlider.position + Vector3.right * (days - 4) * 30);
		Taps.Click(dialog.doneButton);
	}


	[Fact]
	public void J29_J14_WaitingDaysPassesAWeekPaysTheArmyOrLetsTroopsLeaveAndGrowsBarracks()
	{
		PlayerPrefs.SetInt("player.0.turn", 60);
		PlayerPrefs.SetInt("player.0.money", 0);
		PlayerPrefs.SetString("player.0.army", "0:20;1:10");
		Barrack barrack = null;
		var player = WorldMapScene.Load(() => {
			barrack = WorldMapScene.Place<Barrack>("B1", 5, 5);
			barrack.creature = CreatureResource.Find().creatures[1];
			barrack.increasePopulation = true;
			barrack.growthPerWeek = 4;
			barrack.maxPopulation = 10;
		});
		var hud = WorldMapScene.hud;
		var time = WorldTime.Find();

		// Three days take the turn from 60 to 90, so a waited day counts ten turns. Crossing into
		// the week pays 50 from a purse of 0, the report shows that sum and the barrack gains its
		// growthPerWeek of 4.
		Wait(3);
		Assert.Equal(new[] { 90, 9, 1 }, new[] { time.turn, time.days, time.weeks });
		Assert.Equal(50, player.money);
		Assert.Equal("50", hud.weeklyReport.resultLabel.text);
		Assert.Equal(4, barrack.population);
		Assert.False(hud.waitDialog.show);

		// After 25 of type 2 join, the next week leaves the money at 0 and that troop cut to 10,
		// with a message shown. The barrack reaches 8, still under its maxPopulation of 10.
		player.AddCreature(2, 25);
		Wait(7);
		Assert.Equal(2, time.weeks);
		Assert.Equal(0, player.money);
		Assert.Equal(10, player.army.troops.First(t => t.type == 2).count);
		Assert.True(hud.messageDialog.show);
		Assert.Equal(8, barrack.population);
	}

	[Fact]
	public void J14_AfterAReportFadesTheNextWeeksReportShowsAgain()
	{
		PlayerPrefs.SetInt("player.0.turn", 68);
		WorldMapScene.Load();
		var report = WorldMapScene.hud.weeklyReport;
		Wait(7);
		Assert.True(report.show);
		// 120 frames are enough for the report to fade. The walk after it must bring up the next
		// week's report again, not leave it hidden.
		EngineHost.Frames(120);
		Assert.False(report.show);
		WorldMapScene.Walk(5, 2);
		Assert.Equal("Week #2", report.weekLabel.text);
		Assert.True(report.show);
	}

	[Fact]
	public void J5_AfterABannerFadesTheNextAchievementShowsItAgain()
	{
		WorldMapScene.Load();
		var banner = WorldMapScene.hud.achievementBanner;
		var achievement = new GameObject("Achievement").AddComponent<Achievement>();
		achievement.ShowBanner("Army");
		Assert.True(banner.show);
		// 120 frames let the first banner fade, and the second ShowBanner must show it again with
		// the new text.
		EngineHost.Frames(120);
		Assert.False(banner.show);
		achievement.ShowBanner("Chest");
		Assert.Equal(("Chest", true), (banner.textLabel.text, banner.show));
	}

	[Fact]
	public void J15_J23_BackFromABeatenGangTheBountyIsPaidAndTheExperiencePromotes()
	{
		// These keys save the state after a won battle: 200 experience, gang1 marked defeated and
		// its enemy record stored.
		PlayerPrefs.SetInt("player.0.state", (int)Player.State.Victory);
		PlayerPrefs.SetInt("player.0.battle.exp", 200);
		PlayerPrefs.SetInt("player.0.enemy.gang1.defeated", 1);
		new Enemy("gang1", Enemy.Type.Gang, "player.0.gang.gang1.army").Save("player.0.enemy");
		var player = WorldMapScene.Load(() => {
			var spawner = SceneKit.Add<GangSpawner>("Spawner", null, WorldMapScene.At(6, 2));
			spawner.id = "gang1";
			spawner.reward = 300;
			spawner.gangPrefab = WorldMapScene.gangPrefab;
		});
		var hud = WorldMapScene.hud;
		Assert.True(hud.rewardDialog.show);
		Assert.Equal(0, player.rank);

		// Closing the reward dialog sets the money to 800 and the rank to 1 ("Captain", salary
		// 150). It also clears the state and removes any Gang object.
		Taps.Click(hud.rewardDialog.doneButton);
		Assert.Equal(800, player.money);
		Assert.Equal(1, player.rank);
		Assert.True(hud.newRankDialog.show);
		Assert.Contains("Captain", hud.newRankDialog.rankLabel.text);
		Assert.Contains("150", hud.newRankDialog.salaryLabel.text);
		Assert.Equal(Player.State.None, player.state);
		Assert.Null(Object.FindObjectOfType(typeof(Gang)));
	}

	[Fact]
	public void J10_TheSettingsSliderSetsHowFarADragPansTheCamera()
	{
		WorldMapScene.Load();
		var camera = DynamicCamera.Find();
		var settings = WorldMapScene.hud.settingsDialog;
		EngineHost.Frames(40);
		Taps.Click(WorldMapScene.hud.playerStatusBar.exitButton);
		Assert.True(settings.show);
		// A click 90 units right of the centre sets the slider at its far end, which gives a rate
		// of 1.
		Taps.Click(settings.sensitivitySlider.position + Vector3.right * 90);
		Assert.Equal(1f, camera.sensitivityRate);
		Taps.Click(settings.closeButton);
		Assert.False(settings.show);

		// The drag takes three frames: press, move 96 pixels right, release. It must move the
		// camera 8 units left, checked to three decimal places.
		Vector3 start = camera.position, from = new Vector3(512, 500, 0);
		EngineHost.SetMouse(from, true);
		EngineHost.Frame();
		EngineHost.SetMouse(from + Vector3.right * 96, true);
		EngineHost.Frame();
		EngineHost.SetMouse(from + Vector3.right * 96, false);
		EngineHost.Frame();
		Assert.Equal(-8f, camera.position.x - start.x, 3);

		WorldMapScene.Load();
		camera = DynamicCamera.Find();
		// With a range of 0..2 and a sensitivity of 0, the slider must show "0" at its left end,
		// -90.
		camera.sensitivityRange = new Interval(0, 2);
		camera.SetSensitivity(0);
		Taps.Click(WorldMapScene.hud.playerStatusBar.exitButton);
		var slider = WorldMapScene.hud.settingsDialog.sensitivitySlider;
		Assert.Equal(("0", -90f), (slider.label.text, slider.slider.localPosition.x));
	}
}
