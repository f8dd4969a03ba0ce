/*
 * Obstacle that blocks its world cell at Start. On the first Hit it resets that cell's weight to
 * 1, hides its model and plays an optional effect.
 */
using UnityEngine;

public class DestroyableObstacle : AObject
{
	public AObject model;
	public Effect effect;

	private World worldReference;

	/// <summary>
	/// Makes Hit act only once; later hits do nothing.
	/// </summary>
	private bool destroyed;

	/// <summary>
	/// Found lazily and cached on first use.
	/// </summary>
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

	public static DestroyableObstacle[] FindAll()
	{
		return (DestroyableObstacle[])FindObjectsOfType(typeof(DestroyableObstacle));
	}

	private void Start()
	{
		world.SetObstacle(position);
	}

	[ContextMenu("Set location in the World")]
	protected void SetLocationInWorld()
	{
		if (world != null)
		{
			// Snaps the object onto the grid position of the cell it stands in.
			position = world.GetPosition(world.GetLocationInWorld(position));
		}
	}

	public void Hit()
	{
		if (!destroyed)
		{
			destroyed = true;
			world.SetWeight(position, 1.0f);
			model.show = false;

			if (effect != null)
			{
				effect.Instantiate(position, rotation);
			}
		}
	}
}
