/*
 * Sleep effect. One component can serve many creatures, keeping a countdown per creature in a
 * dictionary. While a creature has a countdown it is paralyzed, so it skips its turns. The buff
 * ends when the countdown runs out or when the creature is hit.
 */
using System.Collections.Generic;
using UnityEngine;

public class BuffSleep : Buff {

	public int time;

	private Dictionary<Creature, Instance> instances = new Dictionary<Creature, Instance>();

	public class Instance {
		public int timer;
	}

	public override void ApplyBuff( Creature creature ) {
		// Reapplying only resets the countdown, which keeps onHit from being subscribed twice.
		if ( instances.ContainsKey( creature ) ) {
			var instance = instances[creature];
			instance.timer = time;
		}
		else {
			Instance instance = new Instance(){ timer = time };
			instances.Add( creature, instance );

			creature.paralyze = true;
			creature.onHit += OnCreatureHit;
		}
	}

	/// <summary>
	/// Creature.StartTurn runs buffs before it checks paralyze. With time 2, the first turn after
	/// sleep counts down to 1 and is skipped, and the next turn reaches 0 and wakes the creature in
	/// time to act.
	/// </summary>
	public override Buff.Result UpdateBuff( Creature creature ) {
		if ( instances.ContainsKey( creature ) ) {
			var instance = instances[creature];

			if ( --instance.timer <= 0 ) {
				creature.paralyze = false;
				creature.onHit -= OnCreatureHit;
				instances.Remove( creature );

				// Only the instance is dropped here, because Creature.StartTurn removes the buff
				// from its list on Finish.
				return Buff.Result.Finish;
			};
		}

		return Buff.Result.None;
	}

	private void OnCreatureHit ( Creature creature ) {
		RemoveBuff( creature );
	}

	/// <summary>
	/// Unlike expiry, waking on a hit must remove the buff from the creature's list and icon
	/// itself.
	/// </summary>
	public override void RemoveBuff( Creature creature ) {
		if ( instances.ContainsKey( creature ) ) {
			creature.paralyze = false;
			creature.onHit -= OnCreatureHit;
			creature.RemoveBuff( this );
			instances.Remove( creature );
		}
	}
}
