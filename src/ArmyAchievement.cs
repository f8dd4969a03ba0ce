/*
 * Completes when, on an army update, every troop slot holds a nonzero count of a type listed in
 * troops. It hooks the player's army at each scenario start and unhooks both events on success.
 */
using UnityEngine;
using System.Collections.Generic;

public class ArmyAchievement : Achievement {
	
	public List<int> troops;

	void Start () {
		if(!completed)
			WorldScenario.onScenarioStarted += OnScenarioStarted;
	}

	void OnScenarioStarted(WorldScenario worldScenario){
		Player player = Player.Find ();
		player.army.onArmyUpdated += OnArmyUpdated;
	}

	void OnArmyUpdated(Army army){
		for (int i=0; i<army.troops.Length;++i) {
			Army.Troop troop = army.troops[i];
			if(troop.count == 0 || !troops.Contains(troop.type)){
				return;
			}
		}

		UpdateProgress (1);
		ShowBanner (title);

		army.onArmyUpdated -= OnArmyUpdated;
		WorldScenario.onScenarioStarted -= OnScenarioStarted;
	}
}
