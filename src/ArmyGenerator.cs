/*
 * Makes random armies for castles, crypts, gangs and battles: creatures whose rank is at most the
 * level, as many troops as there are slots at most, and a strength (hit points of all creatures)
 * within the leadership.
 */
using System.Collections.Generic;
using UnityEngine;

public class ArmyGenerator : MonoBehaviour {
	private static ArmyGenerator generatorReference;

	public static ArmyGenerator Find() {
		if (generatorReference == null) {
			generatorReference = (ArmyGenerator)FindObjectOfType(typeof(ArmyGenerator));
		}
		return generatorReference;
	}

	public Army Generate(int level, float leadership) {
		List<Creature> creatures = CreatureResource.Find().creatures;
		List<int> candidates = new List<int>();
		for (int i = 0; i < creatures.Count; i++) {
			if (creatures[i].rank <= level) {
				candidates.Add(i);
			}
		}
		int weakest = candidates.Count > 0 ? candidates[0] : 0;
		foreach (int i in candidates) {
			if (creatures[i].hitPoints < creatures[weakest].hitPoints) {
				weakest = i;
			}
		}

		Army army = new Army();
		int troops = Random.Range(1, Mathf.Min(Army.SLOTS, candidates.Count) + 1);
		for (int i = 0; i < troops; i++) {
			int index = Random.Range(0, candidates.Count);
			int type = candidates[index];
			candidates.RemoveAt(index);
			int count = Mathf.FloorToInt(leadership / troops / creatures[type].hitPoints);
			if (count > 0) {
				army.AddCreature(type, Mathf.Min(count, Creature.MAX_CREATURE_COUNT));
			}
		}
		if (army.troopCount == 0) {
			army.AddCreature(weakest, 1);
		}
		return army;
	}
}
