/*
 * Adds a taken flag that is saved in PlayerPrefs for each player and item id.
 */
using UnityEngine;

public class Item : InteractiveElement {
	private string TAKEN{
		get{ return string.Format ("player.{0}.item.{1}.taken", Player.id, id); }
	}

	public bool taken{
		get{ return PlayerPrefs.GetInt(TAKEN, 0) > 0; }
		set{ PlayerPrefs.SetInt(TAKEN, value ? 1 : 0); }
	}
}
