using UnityEngine;

/// <summary>Input as a player gives it: a click on an element's screen point, a tap on the world, Escape.</summary>
public static class Taps
{
	/// <summary>Mouse down on the element's screen point (through the UI camera) for one frame, up in the next.</summary>
	public static void Click(UIElement element) { Click(element.position); }

	/// <summary>The same on a point of the UI.</summary>
	public static void Click(Vector3 uiPoint) { Press(UIManager.current.uiCamera.WorldToScreenPoint(uiPoint)); }

	/// <summary>The same on a world point, through the game camera (Camera.main).</summary>
	public static void Tap(Vector3 worldPoint) { Press(Camera.main.WorldToScreenPoint(worldPoint)); }

	public static void Escape()
	{
		EngineHost.PressKey(KeyCode.Escape);
		EngineHost.Frames(2);
	}

	static void Press(Vector3 screenPoint)
	{
		screenPoint.z = 0;
		EngineHost.SetMouse(screenPoint, true);
		EngineHost.Frame();
		EngineHost.SetMouse(screenPoint, false);
		EngineHost.Frame();
	}
}
