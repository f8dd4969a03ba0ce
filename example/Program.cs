// The host's part: registers the scene builders with the engine stand-in, loads the main menu,
// runs frames, clicks New game and a difficulty with the mouse and prints what the game did.
using System;
using UnityEngine;

public static class Program
{
	public static void Main()
	{
		EngineHost.Reset();
		MainMenuScene.Register();
		string asked = null;
		EngineHost.RegisterScene("Map1", () => asked = Application.loadedLevelName);

		Application.LoadLevel(MainMenuScene.NAME);
		EngineHost.Frames(10);
		var menu = UIController.Find<MainMenu>();
		Console.WriteLine("Main menu shown: " + menu.show);

		Taps.Click(menu.newGameButton);
		Console.WriteLine("Difficulty dialog shown: " + menu.difficultyDialog.show);
		Taps.Click(menu.difficultyDialog.buttons[1]);

		Console.WriteLine("Level asked for: " + asked);
		Console.WriteLine("Player.id: " + Player.id);
		Console.WriteLine("Player.difficulty: " + Player.difficulty);
	}
}
