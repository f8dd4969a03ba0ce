// A plain stand-in for the Unity engine (not Unity): audio and animation keep their play state in game time; no sound or pose.
using System.Collections.Generic;

namespace UnityEngine
{
	public class AudioClip : Object
	{
		public AudioClip(string name, float length) { this.name = name; this.length = length; }
		public float length { get; private set; }
	}

	public static class AudioListener
	{
		public static float volume { get; set; } = 1f;
	}

	public class AudioSource : Behaviour
	{
		private float startTime = -1f;
		public AudioClip clip;
		public bool loop;
		public float pitch = 1f, volume = 1f;

		public bool isPlaying
		{
			get { return startTime >= 0f && clip != null && (loop || Time.time - startTime < clip.length / Mathf.Max(Mathf.Abs(pitch), 0.01f)); }
		}

		public void Play() { startTime = Time.time; }
		public void Stop() { startTime = -1f; }
	}

	public enum WrapMode { Default = 0, Once = 1, Loop = 2, PingPong = 4, ClampForever = 8 }

	public class AnimationClip : Object
	{
		public float length = 1f;
		public WrapMode wrapMode;
	}

	public class AnimationState
	{
		internal float startTime = -1f;
		public AnimationClip clip;
		public string name;
		public float speed = 1f;
		public WrapMode wrapMode;

		internal bool playing
		{
			get
			{
				WrapMode mode = wrapMode == WrapMode.Default ? clip.wrapMode : wrapMode;
				return startTime >= 0f && (mode == WrapMode.Loop || mode == WrapMode.PingPong || mode == WrapMode.ClampForever
					|| Time.time - startTime < clip.length / Mathf.Max(Mathf.Abs(speed), 0.01f));
			}
		}
	}

	public class Animation : Behaviour
	{
		private readonly List<AnimationState> states = new List<AnimationState>();
		public AnimationClip clip;
		public WrapMode wrapMode;

		public AnimationState this[string name] { get { return states.Find(s => s.name == name); } }

		public bool isPlaying { get { return states.Exists(s => s.playing); } }

		public void AddClip(AnimationClip clip, string newName)
		{
			states.RemoveAll(s => s.name == newName);
			states.Add(new AnimationState { clip = clip, name = newName, wrapMode = wrapMode });
		}

		public bool Play() { return clip != null && Play(clip.name); }

		public bool Play(string name)
		{
			AnimationState state = this[name];
			if (state == null) { Debug.LogWarning("The animation state " + name + " could not be played because it couldn't be found!"); return false; }
			Stop();
			state.startTime = Time.time;
			return true;
		}

		/// <summary>
		/// This switches at once with no fade, where Unity blends over 0.3 seconds by default.
		/// </summary>
		public void CrossFade(string name) { Play(name); }

		public void Stop() { foreach (AnimationState s in states) s.startTime = -1f; }
	}
}
