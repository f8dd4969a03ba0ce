/*
 * The "MainMenu" scene as the game joins it: the UI camera and UIManager, the MainMenu and its
 * dialogs (difficulty, highscores, achievements, rate, quit) as states of one UIStatesController,
 * the RateAppController, the AchievementsController with two achievements (army, no deaths), the "Highscores"
 * leaderboard and GameCenterAdapter, and the music, sound and UI sound managers with their clips.
 * Each button gets its own place on the screen.
 */
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using static SceneKit;
using Object = UnityEngine.Object;

public static class MainMenuScene
{
	public const string NAME = "MainMenu";

	public static void Register() { EngineHost.RegisterScene(NAME, Build); }

	/// <summary>Registers the scene, loads it and runs its first frame.</summary>
	public static MainMenu Load()
	{
		Register();
		Application.LoadLevel(NAME);
		EngineHost.Frame();
		return UIController.Find<MainMenu>();
	}

	static void Build()
	{
		Begin();
		AddUIManager(null);

		var states = Add<UIStatesController>("States", null);
		var menu = State<MainMenu>("MainMenu", states);
		menu.soundButton = Button("soundButton", menu.transform, Fill(Add<UIToggleButtonView>("View", menu.transform)));
		menu.difficultyDialog = State<DifficultyDialog>("DifficultyDialog", states);
		menu.difficultyDialog.buttons.AddRange(new[] { "Easy", "Normal", "Hard" }.Select(n => Button(n, menu.difficultyDialog.transform, null)));
		menu.highscores = State<Highscores>("HighscoresDialog", states, 3);
		menu.achievementsDialog = State<AchievementsDialog>("AchievementsDialog", states, 3);
		menu.rateDialog = State<RateDialog>("RateDialog", states);
		menu.quitDialog = State<ConfirmDialog>("QuitDialog", states);
		menu.rateAppController = Add<RateAppController>("RateAppController", null);
		Fill(menu);

		var achievements = Add<AchievementsController>("AchievementsController", null);
		var army = Add<ArmyAchievement>("ArmyAchievement", achievements.transform);
		army.troops.Add(0);
		achievements.achievements = new Achievement[] { army, Add<DeathAchievement>("DeathAchievement", achievements.transform) };
		foreach (var a in achievements.achievements) { a.id = "test." + a.name; a.title = a.name; a.description = "Do " + a.name; }
		var leaderboard = Add<Leaderboard>("Highscores", achievements.transform);
		leaderboard.id = "test.highscores";
		achievements.leaderboards = new[] { leaderboard };
		achievements.listener = Add<GameCenterAdapter>("GameCenterAdapter", achievements.transform);

		var music = Add<BackgroundSoundManager>("Music", null);
		music.audioSource = music.gameObject.AddComponent<AudioSource>();
		music.fadeTime = 2;
		music.menuThemeClip = new AudioClip("MenuTheme", 60);
		music.battleThemeClip = new AudioClip("BattleTheme", 60);
		music.clips.AddRange(new[] { new AudioClip("World1", 60), new AudioClip("World2", 60) });

		var sounds = Add<SoundManager>("Sounds", null);
		sounds.audioSources = new[] { sounds.gameObject.AddComponent<AudioSource>() };
		sounds.audioClips = Enum.GetNames(typeof(SoundManager.Clip)).Select(n => new AudioClip(n, 1)).ToArray();
		sounds.volumes = sounds.audioClips.Select(c => 1f).ToArray();

		var ui = Add<UISoundManager>("UISounds", null);
		ui.audioSources = new[] { ui.gameObject.AddComponent<AudioSource>(), ui.gameObject.AddComponent<AudioSource>() };
		ui.buttonClickClip = new AudioClip("Click", 0.2f);
		ui.dialogOpenClip = new AudioClip("DialogOpen", 0.2f);
		ui.dialogCloseClip = new AudioClip("DialogClose", 0.2f);
		ui.buttons = Object.FindObjectsOfType(typeof(UIButton)).Cast<UIButton>().ToArray();
		ui.dialogs = Object.FindObjectsOfType(typeof(Dialog)).Cast<Dialog>().ToArray();
	}

	/// <summary>A state of the controller, its view a layer on the same object, its UI fields (and rows) filled.</summary>
	static T State<T>(string name, UIStatesController states, int rows = 0) where T : UIController
	{
		var state = Add<T>(name, states.transform);
		state.rootControler = states;
		state.view = state.gameObject.AddComponent<UILayer>();
		FieldInfo field = typeof(T).GetField("rows");
		if (field != null)
		{
			Array array = Array.CreateInstance(field.FieldType.GetElementType(), rows);
			for (int i = 0; i < rows; i++) array.SetValue(Fill(Add(field.FieldType.GetElementType(), "Row" + i, state.transform)), i);
			field.SetValue(state, array);
		}
		return typeof(T) == typeof(MainMenu) ? state : Fill(state);
	}
}
