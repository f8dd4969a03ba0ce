/*
 * Projectile that flies a quadratic Bezier arc from its current position to a target. Launch
 * builds the arc and returns the flight time, and callers then feed normalized progress to
 * UpdateMovement each frame.
 */
using UnityEngine;


public class Mount : Effect {

	//fields

	public float speed;
	public float heightRate;
	protected QuadBez quadBez = new QuadBez();

	//functions

	public virtual float Launch( Vector3 target ) {
		float dist = Vector3.Distance( position, target );
		float height = dist * heightRate;
		// The control point sits above the midpoint. A distance of 10 with heightRate 0.3 raises
		// it by 3.
		Vector3 middle = position + ( target - position ) / 2 + Vector3.up * height;

		quadBez.Init( position, middle, target );

		// Flight time in seconds equals arc length divided by speed.
		return quadBez.length / speed;
	}

	public virtual void UpdateMovement( float progress ) {
		Vector3 current = quadBez.Interp( progress );
		// Faces the direction of travel before moving.
		forward = current - position;
		position = current;
	}

}
