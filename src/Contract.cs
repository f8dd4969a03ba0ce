/*
 * A bounty offered in towns; its GameObject name is its id. Whether it is completed is kept in
 * PlayerPrefs for the current player; finished reads that same state.
 */
using System.Collections.Generic;
using UnityEngine;

public class Contract : MonoBehaviour {
	public string person;
	public string location;
	public string crime;
	public int reward;

	private string COMPLETED {
		get { return string.Format("player.{0}.contract.{1}.completed", Player.id, name); }
	}

	public bool completed {
		get { return PlayerPrefs.GetInt(COMPLETED, 0) > 0; }
		set { PlayerPrefs.SetInt(COMPLETED, value ? 1 : 0); }
	}

	public bool finished {
		get { return completed; }
	}

	public static Contract[] FindAll() {
		return (Contract[])FindObjectsOfType(typeof(Contract));
	}

	public static Contract Find(string name) {
		GameObject go = GameObject.Find(name);
		return go != null ? go.GetComponent<Contract>() : null;
	}

	/// <summary>Orders contracts by ascending reward.</summary>
	public class RewardComparer : Comparer<Contract> {
		public override int Compare(Contract a, Contract b) {
			return a.reward.CompareTo(b.reward);
		}
	}
}
