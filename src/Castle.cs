/*
 * Extends Fortress with castle visuals. Once defeated, Init repaints the flags, lets the linked
 * barrack grow weekly and shows the captured map tile instead of the default one. Its enemy takes
 * its setting from the world at its position, and the info dialog shows either the barrack's stock
 * or the guarding army.
 */
using UnityEngine;

public class Castle : Fortress {
	private const string TITLE_FORMAT = "Castle {0}";
	private const string INFO_FORMAT = "{0} {1} available";
	private const string KING = "King Arthur";
	private const string NONE = "";

	public Flag[] flags;
	public Material friendlyMaterial;
	public Barrack barrack;
	public Contract contract;
	public Renderer defaltWorldMapTile;
	public Renderer capturedWorldMapTile;

	public int magicPower;
	public int reward;

	public string owner{
		// Once defeated the owner is KING; otherwise it is the contract's person, or empty when
		// there is no contract.
		get{ return defeated ? KING : contract != null ? contract.person : string.Empty; }
	}

	public override Enemy enemy {
		get{ 
			return new Enemy(
				id, 
				Enemy.Type.Castle, 
				ARMY, 
				magicPower, 
				(int) world.GetSetting(position) + 1);
		}
	}

	public override void Init ()
	{
		base.Init ();
		if(defeated){
			for(int i = 0; i < flags.Length; i++){
				flags[i].material = friendlyMaterial;
			}
			barrack.increasePopulation = true;
			defaltWorldMapTile.enabled = false;
		}else{
			capturedWorldMapTile.enabled = false;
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
