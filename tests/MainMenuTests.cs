/*
 * Drives the main menu scene the way a player would: it loads the scene with MainMenuScene.Load,
 * taps buttons and runs frames, then checks dialogs, static game fields, settings kept in
 * PlayerPrefs, and console output. Reloading within one test keeps PlayerPrefs and statics, which
 * is how these tests see a setting persist; the EngineTest base resets both between tests. Log
 * captures console messages such as opened URLs or quitting.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

public class MainMenuTests : EngineTest
{
	static string Log(Action action)
	{
		var output = Console.Out;
		var log = new StringWriter();
		Console.SetOut(log);
		// Console.Out is restored in finally so that a failing action does not leave later output
		// going into the captured writer.
		try { action(); } finally { Console.SetOut(output); }
		return log.ToString();
	}

	[Fact]
	public void NewGameWithChosenDifficultyLoadsFirstMap()
	{
		string loaded = null;
		// The callback runs when Map1 loads and records the loaded level's name.
		EngineHost.RegisterScene("Map1", () => loaded = Application.loadedLevelName);
		var menu = MainMenuScene.Load();
		// A new game must raise Player.id by one. The third difficulty button gives difficulty 2
		// and scenario 1.
		int id = Player.id;
		Taps.Click(menu.newGameButton);
		Assert.True(menu.difficultyDialog.show);
		Assert.False(menu.show);
		Taps.Click(menu.difficultyDialog.buttons[2]);
		Assert.Equal("Map1", loaded);
		Assert.Equal((id + 1, 2, 1), (Player.id, Player.difficulty, Player.scenario));
	}

	[Fact]
	public void ResumeIsShownOnlyWithSavedUnfinishedGame()
	{
		string loaded = null;
		EngineHost.RegisterScene("Map2", () => loaded = Application.loadedLevelName);
		var menu = MainMenuScene.Load();
		Assert.False(menu.resumeGameButton.show);
		// A saved army under the current player's key, together with scenario 2, shows the resume
		// button, and resuming loads Map2. The finished flag for that player hides the button
		// again.
		PlayerPrefs.SetString(string.Format("player.{0}.army", Player.id), new Army().Pack());
		Player.scenario = 2;
		menu = MainMenuScene.Load();
		Assert.True(menu.resumeGameButton.show);
		Taps.Click(menu.resumeGameButton);
		Assert.Equal("Map2", loaded);
		PlayerPrefs.SetInt(string.Format("player.{0}.scenario.finished", Player.id), 1);
		Assert.False(MainMenuScene.Load().resumeGameButton.show);
	}

	[Fact]
	public void SoundButtonMutesAndKeepsSetting()
	{
		var menu = MainMenuScene.Load();
		var icon = ((UIToggleButtonView)menu.soundButton.view).icon;
		Taps.Click(menu.soundButton);
		// Muting turns the sound flag off, sets the listener volume to 0 and hides the icon's
		// second child. After a reload the first child shows, so the setting was kept.
		Assert.Equal((false, 0f, false), (Game.sound, AudioListener.volume, icon.transform.GetChild(1).GetComponent<UIView>().show));
		menu = MainMenuScene.Load();
		Assert.True(((UIToggleButtonView)menu.soundButton.view).icon.transform.GetChild(0).GetComponent<UIView>().show);
		Taps.Click(menu.soundButton);
		Assert.Equal((true, 1f), (Game.sound, AudioListener.volume));
	}

	[Fact]
	public void HighscoresAreListedSortedAndOpenAfterUpdate()
	{
		MainMenuScene.Load();
		string log = Log(() => { Highscores.AddHighscore(1, 100, 30); Highscores.AddHighscore(2, 250, 40); });
		Assert.Contains("Leaderboart <test.highscores> updated : 250", log);
		var menu = MainMenuScene.Load();
		Assert.True(menu.highscores.show);
		var rows = menu.highscores.rows;
		Assert.Equal(("250 pts.", "100 pts."), (rows[0].pointsLabel.text, rows[1].pointsLabel.text));
		Assert.True(rows[2].type.transform.GetChild(1).GetComponent<UIView>().show);
		Taps.Click(menu.highscores.doneButton);
		Assert.True(menu.show);
		// After Done, a fresh load no longer opens the highscores by itself.
		Assert.False(MainMenuScene.Load().highscores.show);
	}

	[Fact]
	public void AchievementCompletesKeepsProgressAndIsListed()
	{
		MainMenuScene.Load();
		WorldScenario scenario = null;
		EngineHost.Build(() => { new GameObject("Player").AddComponent<Player>(); scenario = new GameObject("Scenario").AddComponent<WorldScenario>(); });
		Assert.Contains("Achievement <test.DeathAchievement> updated : 1", Log(scenario.Complete));
		var menu = MainMenuScene.Load();
		Taps.Click(menu.achievementsButton);
		var rows = menu.achievementsDialog.rows;
		Assert.Equal(("DeathAchievement", "ArmyAchievement"), (rows[1].titleLabel.text, rows[0].titleLabel.text));
		Assert.True(rows[1].iconType.transform.GetChild(1).GetComponent<UIView>().show);
		Assert.False(rows[0].iconType.transform.GetChild(1).GetComponent<UIView>().show);
		// The scene builds three rows for two achievements, so the third row stays hidden.
		Assert.False(rows[2].show);
		Taps.Escape();
		Assert.True(menu.show);
	}

	[Fact]
	public void MoreGamesAndRatingOpenStoreAndAskOnce()
	{
		var menu = MainMenuScene.Load();
		Assert.Contains("Application.OpenURL https://play.google.com/store/apps", Log(() => Taps.Click(menu.moreGameButton)));
		// A play time of 3600 makes the next load show the rating dialog; once rated, it stays
		// hidden on later loads.
		Game.time = 3600;
		menu = MainMenuScene.Load();
		Assert.True(menu.rateDialog.show);
		Assert.Contains("Application.OpenURL", Log(() => Taps.Click(menu.rateDialog.rateButton)));
		Assert.True(menu.show);
		Assert.False(MainMenuScene.Load().rateDialog.show);
	}

	[Fact]
	public void EscapeAsksToQuitAndQuits()
	{
		var menu = MainMenuScene.Load();
		Taps.Escape();
		Assert.True(menu.quitDialog.show);
		Taps.Click(menu.quitDialog.cancelButton);
		Assert.True(menu.show);
		Taps.Escape();
		Assert.Contains("Application.Quit", Log(() => Taps.Click(menu.quitDialog.okButton)));
	}

	[Fact]
	public void MenuThemeCrossFadesAndClickPlaysSound()
	{
		var menu = MainMenuScene.Load();
		var music = BackgroundSoundManager.Find();
		EngineHost.Frames(20);
		// With the menu scene's fade time, twenty frames bring the menu theme up to volume 0.5.
		// The battle theme then fades the menu theme out before switching clips and settling at
		// 0.25.
		Assert.Equal(("MenuTheme", 0.5f, true), (music.audioSource.clip.name, music.audioSource.volume, music.audioSource.isPlaying));
		BackgroundSoundManager.PlayBattleTheme();
		EngineHost.Frames(10);
		Assert.Equal("MenuTheme", music.audioSource.clip.name);
		Assert.InRange(music.audioSource.volume, 0.2f, 0.3f);
		EngineHost.Frames(31);
		Assert.Equal(("BattleTheme", 0.25f), (music.audioSource.clip.name, music.audioSource.volume));
		Taps.Click(menu.newGameButton);
		var sources = UnityEngine.Object.FindObjectOfType(typeof(UISoundManager)) as UISoundManager;
		// The new-game tap plays the click on the first UI source and, because it opens the
		// difficulty dialog, the open sound on the second.
		Assert.Equal(("Click", "DialogOpen"), (sources.audioSources[0].clip.name, sources.audioSources[1].clip.name));
		BackgroundSoundManager.PlayWorldTheme();
		EngineHost.Frames(40);
		BackgroundSoundManager.StopTheme();
		EngineHost.Frames(40);
		Assert.False(music.audioSource.isPlaying);
	}
}
