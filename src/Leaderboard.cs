/*
 * A score table reported to the game centre, found by its GameObject name like Achievement.
 * UpdateScore keeps the best score in PlayerPrefs and raises onScoreUpdated.
 */
using System;
using UnityEngine;

public class Leaderboard : MonoBehaviour {
	const string SCORE_FORMAT = "leaderboard.{0}.score";

	public string id = "ru.quameza.*";

	public event Action<Leaderboard, int> onScoreUpdated;

	public int score {
		get { return PlayerPrefs.GetInt(string.Format(SCORE_FORMAT, name), 0); }
		private set { PlayerPrefs.SetInt(string.Format(SCORE_FORMAT, name), value); }
	}

	public static Leaderboard Find(string name) {
		GameObject go = GameObject.Find(name);
		return go != null ? go.GetComponent<Leaderboard>() : null;
	}

	public void UpdateScore(int value) {
		if (value > score) {
			score = value;
		}
		if (onScoreUpdated != null) {
			onScoreUpdated(this, value);
		}
	}

	public void Reset() {
		PlayerPrefs.DeleteKey(string.Format(SCORE_FORMAT, name));
	}
}
