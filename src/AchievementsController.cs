/*
 * Survives scene loads and, in Start, subscribes to every listed achievement and leaderboard. It
 * forwards their updates and the show and reset requests to the listener, and skips each call
 * while no listener is assigned.
 */
using UnityEngine;

/// <summary>
/// This class encapsulates access to achievements/leaderboards and keeps references to them.
/// </summary>
public class AchievementsController : MonoBehaviour 
{
	public Achievement[] achievements;

	public Leaderboard[] leaderboards;

	public AchievementsControllerListener listener;

	/// <summary>
	/// Returns the first loaded active controller, or null.
	/// </summary>
	public static AchievementsController Find(){
		return FindObjectOfType (typeof(AchievementsController)) as AchievementsController;
	}

	void Awake(){
		DontDestroyOnLoad (this);
	}

	/// <summary>
	/// Updates raised before this Start runs are not forwarded; both arrays must be non-null with
	/// non-null entries.
	/// </summary>
	void Start () {
		foreach (Achievement achievement in achievements)
			achievement.onProgressUpdated += OnAchievementProgressUpdated;

		foreach (Leaderboard leaderboard in leaderboards)
			leaderboard.onScoreUpdated += OnLeaderboardScoreUpdated;
	}

	public void ShowAchievements(){
		if(listener != null)
			listener.ShowAchievements();
	}

	public void ShowHighscores(){
		if(listener != null)
			listener.ShowHighscores();
	}

	private void OnLeaderboardScoreUpdated(Leaderboard leaderboard, int score){
		if (listener != null)
			listener.LeaderboartUpdated (leaderboard, score);
	}
	
	private void OnAchievementProgressUpdated(Achievement achievement, float progress){
		if (listener != null)
			listener.AchievementUpdated (achievement, progress);
	}

	#region Test Methods
	[ContextMenu ("Reset Achievements")]
	public void ResetAchievements(){
		foreach (Achievement achievement in achievements)
			achievement.Reset ();

		if (listener != null)
			listener.ResetAchievements();
	}

	[ContextMenu ("Reset Leaderboards")]
	public void ResetLeaderboards(){
		foreach (Leaderboard leaderboard in leaderboards)
			leaderboard.Reset();
	}
	#endregion
}
