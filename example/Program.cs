// The host's part: registers the scene builders with the engine stand-in, loads a scene and runs frames.
using UnityEngine;

public static class Program
{
	public static void Main()
	{
		EngineHost.Reset();
		Debug.Log("The main menu scene comes with the UI.");
	}
}
