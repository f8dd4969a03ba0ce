/*
 * Keeps one queued path per Movement and marks world cells as taken while units travel. InitPath
 * builds the path from World according to movement type. GetNextPoint hands out waypoints one at a
 * time, freeing the cell being left and claiming the next. Remove interrupts the path and frees
 * the unit's cell. Sea units use the separate sea grid. Air units get a single waypoint, element 0
 * of the route, which is its final point in the order InitPath reads.
 */
using UnityEngine;

using System;
using System.Collections.Generic;

public class MovementController : MonoBehaviour
{
	private static MovementController controllerReference;

	public World world;

	/// <summary>
	/// Filled lazily by GetPath; Remove only clears a path and leaves its entry.
	/// </summary>
	private Dictionary<Movement, MovementPath> paths = new Dictionary<Movement, MovementPath>();

	public static MovementController Find()
	{
		if (controllerReference == null)
		{
			controllerReference = (MovementController)FindObjectOfType(typeof(MovementController));
		}

		return controllerReference;
	}

	public void Init(Movement movement)
	{
		if (movement.type == Movement.Type.Sea)
		{
			world.SetSeaObstacle(movement.position);
		}
		else
		{
			world.SetObstacle(movement.position);
		}
	}

	public bool InitPath(Movement movement, Vector3 pointA, Vector3 pointB)
	{
		MovementPath path = GetPath(movement);

		if (movement.type == Movement.Type.Air)
		{
			List<Vector3> points = world.GetPath(pointA, pointB, false);

			if (points.Count == 0)
			{
				return false;
			}

			Vector3 anchor = points[0];

			// Air units free their cell and claim the target cell up front, because GetNextPoint
			// does no cell bookkeeping for them.
			world.SetWeight(movement.position, 1.0f);
			world.SetObstacle(anchor);

			// InitPath drops the last element as the start, so only the anchor is queued.
			path.InitPath(pointA, pointB, new List<Vector3>(new Vector3[] { anchor, movement.position }));

			return points.Count > 0;
		}
		else if (movement.type == Movement.Type.Sea)
		{
			List<Vector3> queue = world.GetSeaPath(pointA, pointB);
			path.InitPath(pointA, pointB, queue);

			return queue.Count > 0;
		}
		else
		{
			List<Vector3> points = world.GetPath(pointA, pointB, true);
			path.InitPath(pointA, pointB, points);

			return points.Count > 0;
		}
	}

	public Vector3 GetNextPoint(Movement movement)
	{
		MovementPath path = GetPath(movement);

		if (movement.type == Movement.Type.Land)
		{
			// Returning the current position leaves the point queued; Movement's next Update
			// arrives at once and asks again until the cell is free.
			if (world.IsObstacle(path.nextPoint))
			{
				return movement.position;
			}
			else
			{
				Vector3 point = path.GetNextPoint();

				// Frees the cell being left with weight 1 and claims the next cell before the unit
				// moves into it.
				world.SetWeight(movement.position, 1.0f);
				world.SetObstacle(point);

				return point;
			}
		}
		else if (movement.type == Movement.Type.Sea)
		{
			if (world.IsSeaObstacle(path.nextPoint))
			{
				return movement.position;
			}
			else
			{
				Vector3 point = path.GetNextPoint();

				world.SetSeaWeight(movement.position, 1.0f);
				world.SetSeaObstacle(point);

				return point;
			}
		}

		// Air units only dequeue, since their cells were set in InitPath.
		return path.GetNextPoint();
	}

	public bool IsPathComplete(Movement movement)
	{
		return GetPath(movement).isPathComplete;
	}

	public float GetPathDistance(Movement movement)
	{
		return GetPath(movement).distance;
	}
	
	public void InterruptMovement(Movement movement)
	{
		GetPath(movement).Interrupt();
	}

	public void Remove(Movement movement)
	{
		GetPath(movement).Interrupt();

		if (movement.type == Movement.Type.Land)
		{
			world.SetWeight(movement.position, 1.0f);
		}
		else if (movement.type == Movement.Type.Sea)
		{
			world.SetSeaWeight(movement.position, 1.0f);
		}
	}

	private MovementPath GetPath(Movement movement)
	{
		if (paths.ContainsKey(movement))
		{
			return paths[movement];
		}
		else
		{
			MovementPath path = new MovementPath(movement);
			paths.Add(movement, path);

			return path;
		}
	}

	private class MovementPath
	{
		public Movement movement;

		public Vector3 startPoint;
		public Vector3 endPoint;

		private Queue<Vector3> points = new Queue<Vector3>();

		public MovementPath(Movement movement)
		{
			this.movement = movement;
		}

		public bool isPathComplete
		{
			get { return points.Count == 0; }
		}

		public Vector3 nextPoint
		{
			get { return points.Peek(); }
		}

		public float distance { get; private set; }

		public void InitPath(Vector3 startPoint, Vector3 endPoint, List<Vector3> points)
		{
			this.startPoint = startPoint;
			this.endPoint = endPoint;

			this.points.Clear();
			// Lists come end-first with the start last, so the start is skipped and the rest are
			// queued toward index 0. Example: [C, B, A] queues B, then C.
			for (int index = points.Count - 2; index >= 0; index--)
			{
				this.points.Enqueue(points[index]);
			}

			this.distance = 0;

			// Sums every segment length including the one from the start; lists of fewer than two
			// points give 0.
			for (int index = 0; index < points.Count - 1; index++)
			{
				this.distance += Vector3.Distance(points[index], points[index + 1]);
			}
		}

		public Vector3 GetNextPoint()
		{
			return points.Dequeue();
		}

		public void Interrupt()
		{
			points.Clear();
		}
	}
}
