/*
 * Stores lists of achievement and leaderboard GameObject names in PlayerPrefs as string arrays
 * through PlayerPrefsX. The getters turn the names back into live components, and the Add methods
 * append one name each.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameCenterCache
{
	const string ACHIEVEMENTS = "game.center.cache.achievements";
	const string LEADERBOARDS = "game.center.cache.leaderboards";

	public static List<Achievement> achievements{
		get{
			List<Achievement> list = new List<Achievement>();
			// No stored key yields an empty list.
			if(PlayerPrefs.HasKey(ACHIEVEMENTS) ){
				string[] data = PlayerPrefsX.GetStringArray(ACHIEVEMENTS);
				for (int i=0; i<data.Length; ++i){
					// Names whose GameObject cannot be found, such as inactive or unloaded ones,
					// are dropped.
					Achievement achievement = Achievement.Find(data[i]);
					if(achievement != null)
						list.Add(achievement);
				}
			}
		    return list; 
		}
	}

	public static List<Leaderboard> leaderboards{
		get{
			List<Leaderboard> list = new List<Leaderboard>();
			if(PlayerPrefs.HasKey(LEADERBOARDS) ){
				string[] data = PlayerPrefsX.GetStringArray(LEADERBOARDS);
				for (int i=0; i<data.Length; ++i){
					Leaderboard leaderboard = Leaderboard.Find(data[i]);
					if(leaderboard != null)
						list.Add(leaderboard);
				}
			}
			return list; 
		}
	}

	public static void AddAchievement(Achievement achievement){
		// Appends without checking for duplicates, so adding the same achievement twice stores its
		// name twice.
		if (PlayerPrefs.HasKey (ACHIEVEMENTS)) {
			List<string> names = new List<string>(PlayerPrefsX.GetStringArray(ACHIEVEMENTS));
			names.Add(achievement.name);
			PlayerPrefsX.SetStringArray(ACHIEVEMENTS, names.ToArray());
		}else{
			PlayerPrefsX.SetStringArray(ACHIEVEMENTS, new string[]{achievement.name});
		}
	}

	public static void AddLeaderboard(Leaderboard leaderboard){
		if (PlayerPrefs.HasKey (LEADERBOARDS)) {
			List<string> names = new List<string>(PlayerPrefsX.GetStringArray(LEADERBOARDS));
			names.Add(leaderboard.name);
			PlayerPrefsX.SetStringArray(LEADERBOARDS, names.ToArray());
		}else{
			PlayerPrefsX.SetStringArray(LEADERBOARDS, new string[]{leaderboard.name});
		}
	}

	/// <summary>
	/// Deletes only the name lists, leaving each achievement's saved progress in place.
	/// </summary>
	public static void ResetData(){
		PlayerPrefs.DeleteKey (ACHIEVEMENTS);
		PlayerPrefs.DeleteKey (LEADERBOARDS);
	}
}
