/*
 * Completes on a victorious scenario finish with zero player deaths, showing no banner; other
 * finishes keep it subscribed.
 */
using UnityEngine;

public class DeathAchievement : Achievement 
{
	void Start(){
		if (!completed)
			WorldScenario.onScenarioFinished += OnScenarioFinished;
	}
	
	void OnScenarioFinished(WorldScenario scenario, bool victory){
		if (victory) {
			Player player = Player.Find ();
			if (player != null && player.deaths == 0){
				UpdateProgress (1);
				WorldScenario.onScenarioFinished -= OnScenarioFinished;
			}
		}
	}
}
