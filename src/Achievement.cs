/*
 * Keeps achievement progress in PlayerPrefs under a key built from the GameObject's name.
 * Subclasses subscribe to game events in Start while it is not completed. UpdateProgress saves the
 * value and then raises onProgressUpdated.
 */
using UnityEngine;
using System;

public class Achievement : MonoBehaviour 
{
	protected const int GRAIL_LEVEL = 2;

	const string PROGRESS_FORMAT = "achievement.{0}.progress";

	public string id = "ru.quameza.*";

	public string title = string.Empty;
	public string description = string.Empty;

	public event Action<Achievement, float> onProgressUpdated;

	// For Info
	public bool completed{ get { return progress == 1; } }
	// For Progressbar
	public float progress{
		// Keyed by the GameObject name, not id. Reads 0 when nothing is stored, and completed
		// holds only at exactly 1.
		get{ return PlayerPrefs.GetFloat(string.Format(PROGRESS_FORMAT, name), 0); }
		set{ PlayerPrefs.SetFloat(string.Format(PROGRESS_FORMAT, name), value);}
	}

	public static Achievement Find(string name){
		GameObject go = GameObject.Find (name);
		return go != null ? go.GetComponent<Achievement>(): null;
	}

	// For internal use only; in inherited class must calls after completion
	public virtual void UpdateProgress(float value){
		progress = value;
		
		if (onProgressUpdated != null)
			onProgressUpdated (this, value);
	}

	public virtual void ShowBanner(string text){
		HUD hud = UIController.Find<HUD> ();
		if (hud != null) {
			hud.achievementBanner.Show(text);
		}
	}

	public virtual void Reset () {
		PlayerPrefs.DeleteKey (string.Format (PROGRESS_FORMAT, name));
	}
}
