/*
 * Spell projectile that waits through an optional cast animation before following the base arc.
 * Catapult and RangeAttack use the time Launch returns as the total duration.
 */
using UnityEngine;


public class MagicMount : Mount {

	//fields

	public UnitAnimation castAnimation;
	public bool lockRotate;

	private float time;
	private float castTime;

	//functions

	public override float Launch(Vector3 target) {
		if ( lockRotate ) {
			rotation = Quaternion.LookRotation( Vector3.right, Vector3.up );
		}

		if ( castAnimation != null ) {
			castAnimation.Play();
			castTime = castAnimation.length;
		}
		else {
			castTime = 0;
		}

		// The total duration is cast time plus flight time, so progress from the caller covers
		// both.
		time = base.Launch(target) + castTime;

		return time;
	}

	public override void UpdateMovement( float progress ) {

		// Remaps progress to flight only. With cast 1 and flight 2, progress 0.5 is t 1.5, or 0.25
		// along the arc. During the cast the projectile stays put.
		float t = progress * time;

		if ( t > castTime ) {
			progress = ( t - castTime ) / ( time - castTime );
			Vector3 point = quadBez.Interp( progress );
			position = point;
		}
 
	}

}
