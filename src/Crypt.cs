/*
 * A fortress whose defeat enables weekly growth in its linked barrack and shows the captured map
 * tile. Its enemy always uses the crypt setting rather than the world's setting at its position,
 * and the info dialog shows either the barrack's stock or the army.
 */
using UnityEngine;

public class Crypt : Fortress {
	private const string TITLE_FORMAT = "Crypt of {0}";
	private const string INFO_FORMAT = "{0} {1} available";

	public Barrack barrack;
	public Artifact artifact;
	public Renderer defaltWorldMapTile;
	public Renderer capturedWorldMapTile;

	public int magicPower;

	/// <summary>
	/// Sorts crypts by ascending leadership; equal values compare as 0, so their order follows the
	/// sort.
	/// </summary>
	public class LeadershipComparer : System.Collections.Generic.Comparer<Crypt> {
		public override int Compare (Crypt a, Crypt b)
		{
			return a.leadership < b.leadership ? -1 : a.leadership > b.leadership ? 1 : 0;
		}
	}

	public override void Init ()
	{
		base.Init ();
		if(defeated){
			barrack.increasePopulation = true;
			defaltWorldMapTile.enabled = false;
		}else{
			capturedWorldMapTile.enabled = false;
		}
	}

	public override Enemy enemy {
		get { 
			return new Enemy(
				id, 
				Enemy.Type.Crypt, 
				ARMY, 
				magicPower,
				(int) Setting.Crypt);
		}
	}

	public override void GetInformation ()
	{
		if(defeated){
			infoDialog.Show(string.Format (TITLE_FORMAT, name), string.Format (INFO_FORMAT, barrack.population, barrack.creature.name));
		}else{
			infoDialog.Show(string.Format (TITLE_FORMAT, name), army);
		}
	}
}
