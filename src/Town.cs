/*
 * Town on the map: Act enters it and info shows its name. crypt is the first crypt that holds an
 * artifact and is not defeated, or null. In the editor it draws its port and crypt links and snaps
 * itself and its port onto the grid.
 */
using UnityEngine;


public class Town : InteractiveElement
{
	private const string INFO_FORMAT = "Town of {0}";

	public Crypt[] crypts;
	public Contract contract;
	public Transform portLocation;
	
	public Crypt crypt
	{
		get
		{
			for (int index = 0; index < crypts.Length; index++)
			{
				if (crypts[index].artifact != null && !crypts[index].defeated)
				{
					return crypts[index];
				}
			}

			return null;
		}
	}

	public override void Act(Player player)
	{
		player.Enter(this);
	}

	public override void GetInformation()
	{
		infoDialog.Show(string.Format(INFO_FORMAT, name));
	}

	private void OnDrawGizmosSelected()
	{
		if (portLocation != null)
		{
			Gizmos.color = Color.cyan;
			Gizmos.DrawSphere(portLocation.position, 0.5f);
			Gizmos.DrawLine(portLocation.position, portLocation.position + portLocation.forward);
			
			if (world != null)
			{
				// Snapping happens while selected, so moving the town or port in the editor keeps
				// both on cells.
				position = world.GetPosition(world.GetLocationInWorld(position));
				portLocation.position = world.GetPosition(world.GetLocationInWorld(portLocation.position));
			}
		}

		Gizmos.color = Color.yellow;
		for (int index = 0; index < crypts.Length; index++)
		{
			if (crypts[index] != null)
			{
				Gizmos.DrawLine(crypts[index].position, position);
			}
		}		
	}

	[ContextMenu("Set port location in the World")]
	private void SetPortLocationInWorld()
	{
		if (world != null && portLocation != null)
		{
			portLocation.position = world.GetPosition(world.GetLocationInWorld(portLocation.position));
		}
	}
}
