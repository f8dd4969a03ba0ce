// A plain stand-in for the Unity engine (not Unity): input that the host sets before a frame.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum KeyCode { None = 0, Escape = 27 }
	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
	public enum DeviceOrientation { Unknown, Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight }

	public struct Touch
	{
		public int fingerId;
		public Vector2 position;
		public TouchPhase phase;
	}

	public static class Input
	{
		private static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>(), keysUp = new HashSet<KeyCode>();
		private static bool mousePressed, mouseWasPressed;
		private static Touch[] currentTouches = new Touch[0];

		public static Vector3 mousePosition { get; private set; }
		public static DeviceOrientation deviceOrientation { get; set; } = DeviceOrientation.LandscapeLeft;
		public static Touch[] touches { get { return (Touch[])currentTouches.Clone(); } }

		public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }
		/// <summary>
		/// A key reads as up in the frame after PressKey, with no release needed, where Unity
		/// reports it when the key is let go.
		/// </summary>
		public static bool GetKeyUp(KeyCode key) { return keysUp.Contains(key); }
		/// <summary>
		/// Only button 0 is tracked and every other button reads false, unlike Unity.
		/// </summary>
		public static bool GetMouseButton(int button) { return button == 0 && mousePressed; }
		public static bool GetMouseButtonDown(int button) { return button == 0 && mousePressed && !mouseWasPressed; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && !mousePressed && mouseWasPressed; }

		internal static void SetMouse(Vector3 position, bool pressed) { mousePosition = position; mousePressed = pressed; }
		internal static void SetTouches(Touch[] touches) { currentTouches = touches ?? new Touch[0]; }
		internal static void PressKey(KeyCode key) { keysDown.Add(key); }

		internal static void EndFrame()
		{
			keysUp.Clear();
			keysUp.UnionWith(keysDown);
			keysDown.Clear();
			mouseWasPressed = mousePressed;
			currentTouches = new Touch[0];
		}

		internal static void Reset()
		{
			keysDown.Clear(); keysUp.Clear();
			mousePressed = mouseWasPressed = false;
			mousePosition = Vector3.zero;
			currentTouches = new Touch[0];
		}
	}
}
