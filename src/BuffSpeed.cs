/*
 * Speed effect with a duration. A creature can hold only one speed buff, so applying one removes
 * any other BuffSpeed first. The speed from before the buff is stored per creature and restored on
 * expiry or removal. Reapplying the same buff refreshes its timer instead of stacking the boost.
 */
using System.Collections.Generic;
using UnityEngine;

public class BuffSpeed : Buff {

	//fields

	public int time;
	public float boost;

	private Dictionary<Creature, Instance> instances = new Dictionary<Creature, Instance>();

	//functions

	public override void ApplyBuff( Creature creature ) {
		// The index is not advanced after a removal, because RemoveBuff on another speed buff
		// takes it out of creature.buffs and shifts the list.
		for ( int n = 0; n < creature.buffs.Count; ) {
			var buff = creature.buffs[n];
			if ( buff != this && buff as BuffSpeed != null ) {
				buff.RemoveBuff( creature );
			}
			else {
				n++;
			}
		}

		if ( instances.ContainsKey( creature ) ) {
			var instance = instances[creature];
			instance.timer = time;
		}
		else {
			// The unboosted speed is saved so both exit paths can restore it exactly.
			Instance instance = new Instance(){ timer = time, speed = creature.speed };
			instances.Add( creature, instance );

			// Truncates the result, then clamps it to at least 1. Speed 5 with boost 0.5 gives 7,
			// and speed 5 with boost -0.9 gives 0, which becomes 1.
			creature.speed = Mathf.Max( (int)(creature.speed + creature.speed * boost), 1 );
		}
	}

	public override Buff.Result UpdateBuff( Creature creature ) {

		if ( instances.ContainsKey( creature ) ) {
			var instance = instances[creature];

			if ( --instance.timer <= 0 ) {
				creature.speed = instance.speed;
				instances.Remove( creature );

				// Creature.StartTurn removes the buff from its list when it sees Finish.
				return Buff.Result.Finish;
			};
		}

		return Buff.Result.None;
	}

	public override void RemoveBuff( Creature creature ) {
		if ( instances.ContainsKey( creature ) ) {
			var instance = instances[creature];

			creature.speed = instance.speed;
			creature.RemoveBuff( this );
			instances.Remove( creature );
		}
	}

	//subclasses

	public class Instance { public int timer; public int speed; }

}
