/*
 * Five troop slots, each a creature type (CreatureResource index) and a count; an empty slot has a
 * count of 0. Packs to and from "type:count" pairs separated by ';'. Every change raises
 * onArmyUpdated so the owner can save the army.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class Army {
	public const int SLOTS = 5;

	private const char TROOP_SEPARATOR = ';';
	private const char VALUE_SEPARATOR = ':';

	public Troop[] troops;

	public event Action<Army> onArmyUpdated;

	/// <summary>The army left after a defeat: a band of the first creature type.</summary>
	public static Army peasants {
		get {
			Army army = new Army();
			army.AddCreature(0, 10);
			return army;
		}
	}

	public int troopCount {
		get { return GetActiveTroops().Count; }
	}

	public Army() {
		troops = new Troop[SLOTS];
		for (int i = 0; i < SLOTS; i++) {
			troops[i] = new Troop();
		}
	}

	public Army(string packed) : this() {
		string[] data = (packed ?? string.Empty).Split(new[] { TROOP_SEPARATOR }, StringSplitOptions.RemoveEmptyEntries);
		for (int i = 0; i < data.Length && i < SLOTS; i++) {
			string[] values = data[i].Split(VALUE_SEPARATOR);
			troops[i].type = int.Parse(values[0]);
			troops[i].count = int.Parse(values[1]);
		}
	}

	public string Pack() {
		string[] data = new string[SLOTS];
		for (int i = 0; i < SLOTS; i++) {
			data[i] = string.Format("{0}{1}{2}", troops[i].type, VALUE_SEPARATOR, troops[i].count);
		}
		return string.Join(TROOP_SEPARATOR.ToString(), data);
	}

	public Troop GetTroop(int index) {
		return index >= 0 && index < troops.Length ? troops[index] : null;
	}

	public List<Troop> GetActiveTroops() {
		return new List<Troop>(Array.FindAll(troops, troop => troop.count > 0));
	}

	/// <returns>true when a troop of this type is in the army or a slot is free for it</returns>
	public bool CheckTroop(int type) {
		return FindTroop(type) != null || FindFreeSlot() != null;
	}

	public void AddCreature(int type, int count) {
		Troop troop = FindTroop(type) ?? FindFreeSlot();
		if (troop != null) {
			if (troop.count == 0) {
				troop.type = type;
				troop.losses = 0;
			}
			troop.count += count;
			Updated();
		}
	}

	public void RemoveCreature(int type, int count) {
		Troop troop = FindTroop(type);
		if (troop != null) {
			troop.count = Mathf.Max(troop.count - count, 0);
			Updated();
		}
	}

	public void Dismiss(Troop troop) {
		troop.count = 0;
		Updated();
	}

	public void ReplaceTroops(int a, int b) {
		Troop troop = troops[a];
		troops[a] = troops[b];
		troops[b] = troop;
		Updated();
	}

	/// <summary>Sets a troop's count after a battle; the creatures lost add to its losses.</summary>
	public void UpdateTroop(int index, int count) {
		Troop troop = troops[index];
		troop.losses += troop.count - count;
		troop.count = count;
		Updated();
	}

	/// <summary>
	/// 2 when every troop belongs to the troop's morale group, 0 when the undead serve beside the
	/// living (Human or Forest), 1 otherwise. Neutral creatures upset nobody.
	/// </summary>
	public int GetMorale(Troop troop, MoraleGroup group) {
		bool mixed = false;
		foreach (Troop other in GetActiveTroops()) {
			MoraleGroup otherGroup = CreatureResource.GetCreatureByIndex(other.type).moraleGroup;
			if (IsHostile(group, otherGroup)) {
				return 0;
			}
			mixed |= otherGroup != group;
		}
		return mixed ? 1 : 2;
	}

	private static bool IsHostile(MoraleGroup a, MoraleGroup b) {
		return (a == MoraleGroup.Undead) != (b == MoraleGroup.Undead) && a != MoraleGroup.Neutral && b != MoraleGroup.Neutral;
	}

	/// <summary>The army's strength: the hit points of all its creatures.</summary>
	public float GetPower() {
		float power = 0f;
		foreach (Troop troop in GetActiveTroops()) {
			power += troop.count * CreatureResource.GetCreatureByIndex(troop.type).hitPoints;
		}
		return power;
	}

	/// <summary>The army's price: each troop's count times its creature's price.</summary>
	public int GetCost() {
		int cost = 0;
		foreach (Troop troop in GetActiveTroops()) {
			cost += troop.count * CreatureResource.GetCreatureByIndex(troop.type).price;
		}
		return cost;
	}

	private Troop FindTroop(int type) {
		return Array.Find(troops, troop => troop.count > 0 && troop.type == type);
	}

	private Troop FindFreeSlot() {
		return Array.Find(troops, troop => troop.count == 0);
	}

	private void Updated() {
		if (onArmyUpdated != null) {
			onArmyUpdated(this);
		}
	}

	[Serializable]
	public class Troop {
		public int type;
		public int count;
		public int losses;

		public int size {
			get { return count; }
		}

		/// <summary>Orders troops so that those with the dearest creature fee leave first.</summary>
		public class FeeComparer : Comparer<Troop> {
			public override int Compare(Troop a, Troop b) {
				int feeA = CreatureResource.GetCreatureByIndex(a.type).fee;
				int feeB = CreatureResource.GetCreatureByIndex(b.type).fee;
				return feeB.CompareTo(feeA);
			}
		}
	}
}
