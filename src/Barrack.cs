/*
 * Represents a recruitment building whose creature stock is saved per player in PlayerPrefs and
 * can grow each week. Init loads the saved population and week, registers a handler that writes
 * both back when the player exits, and subscribes to the world's weekly tick. OnNextWeek raises
 * the stock and Recruit lowers it. Most display properties read straight from creature, so
 * creature must be assigned before any of them is read.
 */
using UnityEngine;

public class Barrack : InteractiveElement {
	private const string INFO_FORMAT = "{0} {1} available";

	public bool increasePopulation;
	public int startPopulation;
	public int maxPopulation;
	public int growthPerWeek;
	public string description;

	public Creature creature;

	/// <summary>
	/// Keys combine Player.id with this element's id, so each player's save keeps a separate count
	/// and week for every barrack.
	/// </summary>
	private string POPULATION{
		get{ return string.Format ("player.{0}.barracks.{1}.population", Player.id, id); }
	}

	private string WEEK{
		get{ return string.Format ("player.{0}.barracks.{1}.week", Player.id, id); }
	}

	public string title{
		get{ return creature.name; }
	}

	public int population{
		get;
		private set;
	}

	public int week{
		get;
		private set;
	}

	public string hitPoints{
		get{ return creature.hitPoints.ToString (); }
	}

	public string speed{
		get{ return creature.speed.ToString (); }
	}

	public string damage{
		get{ return string.Format ("{0}-{1}",
			creature.attackLogic.minDamage,
			creature.attackLogic.maxDamage); }
	}

	public string fee{
		get{ return creature.fee.ToString (); }
	}

	public int price{
		get{ return creature.price; }
	}

	public Texture icon{
		get{ return creature.icon; }
	}

	public int damageType{
		get{ return (int) creature.attackType; }
	}

	public int type{
		get{ return CreatureResource.GetCreatureType (creature); }
	}

	public int rank{
		get{ return creature.rank; }
	}

	public int race{
		get{ return (int) creature.moraleGroup; }
	}

	public string special{
		get{ return creature.special; }
	}

	public override void Init ()
	{
		population = PlayerPrefs.GetInt(POPULATION, startPopulation);
		week = PlayerPrefs.GetInt(WEEK, 0);
		player.onPlayerExited += delegate {
			PlayerPrefs.SetInt(POPULATION, population);
			PlayerPrefs.SetInt(WEEK, week);
		};
		world.worldTime.onNextWeek += OnNextWeek;
	}

	private void OnNextWeek(WorldTime worldTime){
		// Comparing with the stored week lets growth happen once per new week, even if the event
		// fires again for the same week. For example, population 8 with growth 5 and max 10 clamps
		// to 10.
		if(increasePopulation && worldTime.weeks > week){
			week = worldTime.weeks;
			population = Mathf.Clamp(population + growthPerWeek, 0, maxPopulation);
		}
	}

	public override void Act (Player player)
	{
		player.Enter(this);
		base.Act (player);
	}

	public void Recruit(int count){
		population -= count;
	}

	public override void GetInformation ()
	{
		infoDialog.Show (description, string.Format (INFO_FORMAT, population, creature.name));
	}

	new public Barrack Instantiate (string id, Vector3 position, Quaternion rotation, Transform parent)
	{
		Barrack clone = (Barrack) Instantiate(this, position, rotation);
		clone.id = id;
		clone.parent = parent;
		return clone;
	}
}
