/*
 * Caches all chests at scenario start, then on every chest taken completes once all are opened and
 * drops both subscriptions.
 */
using UnityEngine;

public class ChestAchievement : Achievement {
	
	Chest[] chests;
	void Start () {
		if(!completed){
			WorldScenario.onScenarioStarted += OnScenarioStarted;
			PlayerController.onChestTaken += OnChestTaken;
		}
	}

	void OnScenarioStarted(WorldScenario worldScenario){
		chests = InteractiveElement.FindAll<Chest>();
	}

	void OnChestTaken(PlayerController playerController){
		// Relies on a scenario start having filled chests first.
		for (int i=0; i<chests.Length; ++i) {
			if(!chests[i].opened){
				return;
			}
		}

		WorldScenario.onScenarioStarted -= OnScenarioStarted;
		PlayerController.onChestTaken -= OnChestTaken;

		UpdateProgress(1);
		ShowBanner(title);
	}
}
