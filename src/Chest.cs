/*
 * A chest holding gold and possibly a scroll. Start hides a chest that is already taken and
 * otherwise registers it as a blocking world element. Act hands it to the player, and Open undoes
 * the registration and records it as taken.
 */
using UnityEngine;

public class Chest : Item {
	public int gold;
	public Renderer[] renderers;
	public MagicScroll scroll;
	public string description;

	public bool opened{ get; private set; }

	private void Start(){
		if(taken){
			opened = true;
			for(int i = 0; i < renderers.Length; i++){
				renderers[i].enabled = false;
			}
		}else{
			InitInWorld();
			SetObstacle(true);
		}
	}

	public override void Act (Player player)
	{
		SoundManager.PlayClip(SoundManager.Clip.OpenChest);
		player.Take(this);
		base.Act (player);
	}

	public void Open(){
		for(int i = 0; i < renderers.Length; i++){
			renderers[i].enabled = false;
		}
		RemoveFromWorld();
		SetObstacle(false);
		taken = true;
		opened = true;
	}

	public override void GetInformation ()
	{
		infoDialog.Show(description);
	}
}
