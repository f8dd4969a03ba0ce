/*
 * Moves an object along waypoints handed out by the shared MovementController. Init must run
 * first, at Start or from a caller, because it sets the controller reference. Move asks the
 * controller for a path and sets destination to the current position, so the next Update fetches
 * the first waypoint. Update steps toward each destination at speed, turns smoothly, and raises
 * onTurnEnded, onNextTurn and onPathCompleted as points are reached.
 */
using UnityEngine;

using System;

public class Movement : AObject
{
	public enum Type
	{
		Land,
		Air,
		Sea
	}

	public enum State
	{
		Staying,
		Moving,
	}

	public Type type;
	public float speed;

	public State state;

	public bool initAtStart = false;

	public float smoothRotation = 10.0f;

	private MovementController movementController;

	public event Action<Movement, State> onStateChanged;
	public event Action<Movement> onPathCompleted;
	public event Action<Movement> onNextTurn;
	public event Action<Movement> onTurnEnded;

	public Vector3 velocity { get; private set; }
	public Vector3 destination { get; private set; }

	public bool isMoving
	{
		get { return state == State.Moving; }
	}

	public float pathDistance
	{
		get { return movementController.GetPathDistance(this); }
	}

	void Start()
	{
		if (initAtStart)
		{
			Init();
		}
	}

	void Update()
	{
		float deltaTime = Time.deltaTime;

		if (state == State.Moving)
		{
			// Time in seconds needed to reach destination: 3 units at speed 6 gives 0.5.
			float deltaDistance = Vector3.Distance(position, destination) / speed;

			if (deltaDistance < deltaTime)
			{
				position = destination;
				
				if (onTurnEnded != null)
				{
					onTurnEnded(this);
				}
				
				if (movementController.IsPathComplete(this))
				{
					Stop();

					if (onPathCompleted != null)
					{
						onPathCompleted(this);
					}

					return;
				}
				else
				{
					destination = movementController.GetNextPoint(this);

					if (onNextTurn != null)
					{
						onNextTurn(this);
					}

					// Leftover frame time carries on toward the new destination in the same frame.
					deltaTime -= deltaDistance;
					deltaDistance = Vector3.Distance(position, destination) / speed;
				}
			}

			Vector3 pos = Vector3.Lerp(position, destination, deltaTime / deltaDistance);
			velocity = pos - position;

			Vector3 delta = velocity.normalized;
			// Turns of more than 90 degrees go halfway at once; smaller ones ease at
			// smoothRotation times frame time.
			float rate = (Vector3.Angle(forward, delta) > 90.0f) ? 0.5f : smoothRotation * deltaTime;
			Vector3 direction = Vector3.Slerp(forward, delta, rate);
			
			if (direction != Vector3.zero)
			{
				rotation = Quaternion.LookRotation(direction, Vector3.up);
			}

			position = pos;
		}
		else
		{
			velocity = Vector3.zero;
		}
	}

	public bool Move(Vector3 point)
	{
		bool value = movementController.InitPath(this, position, point);
		// With destination equal to position, the first Update arrives at once and asks for a
		// waypoint; an empty path stops there and raises onPathCompleted.
		destination = position;
		
		SetState(State.Moving);

		return value;
	}

	public void Interrupt()
	{
		movementController.InterruptMovement(this);
	}

	public void Stop()
	{
		SetState(State.Staying);
	}

	public void Init()
	{
		if (movementController == null)
		{
			movementController = MovementController.Find();
		}

		movementController.Init(this);
	}
	
	public void Remove()
	{
		if (movementController != null)
		{
			movementController.Remove(this);
		}
	}

	private void SetState(State value)
	{
		state = value;

		if (onStateChanged != null)
		{
			onStateChanged(this, state);
		}
	}

	private void OnDrawGizmosSelected()
	{
	}
}
