/*
 * A shop building for magic scrolls whose crystal spins by crystalRotate degrees per second;
 * acting on it makes the player enter.
 */
using UnityEngine;

public class MagicGuild : InteractiveElement {
	public MagicScroll[] scrolls;
	public Transform crystal;
	public Vector3 crystalRotate;

	private void FixedUpdate(){
		if(crystal != null){
			crystal.Rotate(crystalRotate * Time.deltaTime);
		}
	}

	public override void Act (Player player)
	{
		player.Enter(this);
	}

	public override void GetInformation ()
	{
		infoDialog.Show("Magic Guild", "Buy Magic Scrolls");
	}
}
