using UnityEngine;

/// <summary>
/// Receives forwarded achievement events from the controller, which calls the update methods
/// without a cache argument, so cache is true.
/// </summary>
public abstract class AchievementsControllerListener : MonoBehaviour 
{
	public abstract void ShowAchievements ();
	public abstract void ShowHighscores ();
	
	public abstract void AchievementUpdated(Achievement achievement, float progress, bool cache = true);
	public abstract void LeaderboartUpdated(Leaderboard leaderboard, int score, bool cache = true);
	
	public abstract void ResetAchievements ();
}
