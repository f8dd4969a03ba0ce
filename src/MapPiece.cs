/*
 * Start hides a piece that is already taken or registers it as blocking. Act passes it to the
 * player, and Take undoes the registration and marks it taken.
 */
using UnityEngine;

public class MapPiece : Item {
	public AObject model;
	public string description;

	private void Start(){
		if(taken){
			model.show = false;
		}else{
			InitInWorld();
			SetObstacle(true);
		}
	}

	public override void Act (Player player)
	{
		player.Take(this);
	}

	public void Take(){
		model.show = false;
		RemoveFromWorld();
		SetObstacle(false);
		taken = true;	
	}

	public override void GetInformation ()
	{
		infoDialog.Show(description);
	}
}
