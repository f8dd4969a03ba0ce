/*
 * Implements the listener by only writing each call to the Unity console. It logs achievements and
 * leaderboards by their id field rather than their GameObject name, with the value as received.
 */
using UnityEngine;

public class GameCenterAdapter : AchievementsControllerListener 
{
	const float RATIO = 100f;

	public bool showDefaultBanner = false;
	
	public override void LeaderboartUpdated (Leaderboard leaderboard, int score, bool cache = true)
	{
		Debug.Log (string.Format ("Leaderboart <{0}> updated : {1}", leaderboard.id, score));
	}
	
	public override void AchievementUpdated (Achievement achievement, float progress, bool cache = true)
	{
		Debug.Log (string.Format ("Achievement <{0}> updated : {1}", achievement.id, progress));
	}

	public override void ResetAchievements ()
	{
		Debug.Log ("ResetAchievements");
	}

	public override void ShowAchievements ()
	{
		Debug.Log ("ShowAchievements");
	}

	public override void ShowHighscores ()
	{
		Debug.Log ("ShowHighscores");
	}
}
