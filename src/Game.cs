/*
 * Switches scenes (showing the loading screen when the scene has one), keeps the sound setting,
 * which mutes or unmutes all audio, and the total play time.
 */
using UnityEngine;

public static class Game {
	public const string MAIN_MENU = "MainMenu";

	private const string SOUND = "game.sound";
	private const string TIME = "game.time";

	public static bool sound {
		get { return PlayerPrefs.GetInt(SOUND, 1) > 0; }
		set {
			PlayerPrefs.SetInt(SOUND, value ? 1 : 0);
			AudioListener.volume = value ? 1f : 0f;
		}
	}

	public static float time {
		get { return PlayerPrefs.GetFloat(TIME, 0f); }
		set { PlayerPrefs.SetFloat(TIME, value); }
	}

	public static void LoadLevel(string name) {
		LoadingScreen loadingScreen = UIController.Find<LoadingScreen>();
		if (loadingScreen != null) {
			loadingScreen.Show();
		}
		Application.LoadLevel(name);
	}

	public static void LoadMainMenu() {
		LoadLevel(MAIN_MENU);
	}
}
