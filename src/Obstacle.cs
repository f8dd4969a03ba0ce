/*
 * Scenery that blocks its world cell at Start and reports its cell and its yaw in 60-degree steps.
 * It can clone itself at a step rotation, and it snaps onto the grid while selected in the editor.
 */
using UnityEngine;


public class Obstacle : AObject
{
	private const int ANGLE = 60;
	public GameObject worldMapTile;

	private World worldReference;

	protected World world
	{
		get
		{
			if (worldReference == null)
			{
				worldReference = World.Find();
			}

			return worldReference;
		}
	}

	public int angle
	{
		// Example: yaw 179.6 rounds to 180 and gives 3; yaws between steps truncate downward.
		get { return Mathf.RoundToInt(rotation.eulerAngles.y) / ANGLE; }
	}

	public World.Location location
	{
		get { return world.GetLocationInWorld(position); }
	}

	public static Obstacle[] FindAll()
	{
		return (Obstacle[])FindObjectsOfType(typeof(Obstacle));
	}

	void Start()
	{
		world.SetObstacle(position);
	}

	public Obstacle Instantiate(Vector3 position, int angle, Transform parent = null)
	{
		return Instantiate(position, Quaternion.Euler(Vector3.up * angle * ANGLE), parent);
	}

	public Obstacle Instantiate(Vector3 position, Quaternion rotation, Transform parent = null)
	{
		Obstacle clone = (Obstacle)Instantiate(this, position, rotation);
		clone.parent = parent;
		// Copying the name keeps Unity's "(Clone)" suffix off the copy.
		clone.name = name;

		return clone;
	}

	private void OnDrawGizmosSelected()
	{
		if (world != null)
		{
			// Runs while selected, so dragging it in the editor keeps it on cells.
			position = world.GetPosition(world.GetLocationInWorld(position));
		}
	}

	[ContextMenu("Set location in the World")]
	protected void SetLocationInWorld()
	{
		if (world != null)
		{
			position = world.GetPosition(world.GetLocationInWorld(position));
		}
	}
}
