/*
 * Registers this capital on every tile in points at Start, blocking each tile when obstacle is
 * set; acting on it makes the player enter it.
 */
using UnityEngine;

public class Capital : InteractiveElement{
	public Transform[] points;

	private void Start(){
		for(int i = 0; i < points.Length; i++){
			Transform point = points[i];
			if(obstacle){
				world.SetObstacle(point.position);
			}
			world.AddElement(this, point.position, true);
		}
	}

	public override void Act (Player player)
	{
		player.Enter(this);
	}

	public override void GetInformation ()
	{
		infoDialog.Show("Camelot", "King's Arthur castle");
	}
}
