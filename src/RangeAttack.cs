/*
 * Ranged attack that spawns a projectile after mountSpawnDelay, flies it to the target, then
 * applies the strike and reports completion. When any living enemy is within 3 units, attackType
 * becomes Melee and the strike is scaled by meleeDamageRatio, though a projectile still flies.
 * timer first counts the spawn delay, handled by FixedUpdate while no mount exists, and is then
 * reused for the flight, handled by Update.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


public class RangeAttack : AttackLogic {

	//fields


	public float mountSpawnDelay;
	public float meleeDamageRatio = 0.5f;

	public Mount mountPrefab;
	public Transform mountPoint;

	private float timer;
	private float time;

	private Mount mount;
	private Creature target;
	private Creature creature;

	private BattleScenario battleScenarioReference;

	//properties

	private float meleeAttackRange { get { return 3.0f; } }


	/// <summary>
	/// Looked up lazily on first use, then cached.
	/// </summary>
	private BattleScenario battleScenario { get { if ( battleScenarioReference == null ) { battleScenarioReference = BattleScenario.Find(); } return battleScenarioReference; } }

	/// <summary>
	/// Same 5-percent-per-attack scaling as the other attacks. In Melee the default ratio of 0.5
	/// halves it.
	/// </summary>
	private Strike strike { get { var value = damage * creature.count; value += value * attack * ATTACK_RATIO; if ( attackType == AttackType.Melee ) value *= meleeDamageRatio; return new Strike( attackType, damageType, value, hidden, counterAttack ); } }

	//functions

	void FixedUpdate () {
		float dt = Time.deltaTime;

		if ( mount == null && timer > 0 ) {
			timer -= dt;

			if ( timer <= 0 ) {
				mount = mountPrefab.Instantiate<Mount>( mountPoint.position, mountPoint.rotation );
				// The flight time from Launch becomes both the countdown and the divisor for
				// progress.
				time = timer = mount.Launch( target.aimPoint );
			}
		}
	}

	void Update () {
		float dt = Time.deltaTime;

		if ( mount != null ) {
			timer -= dt;
			float progress = Mathf.Clamp01( 1 - timer / time );

			mount.UpdateMovement( progress );

			// Clamp01 returns exactly 1 once the timer passes zero, so this equality check ends
			// the flight.
			if ( progress == 1 ) {
				mount.Remove();
				mount = null;

				target.Hit( strike, creature );

				AttackComplete();
			}
		}
	}

	public override void Attack( Creature target, Creature creature, bool counterAttack ) {
		this.target = target;
		this.creature = creature;
		this.counterAttack = counterAttack;


		// A counter-attack comes during another unit's turn, when StartTurn has not refreshed the
		// type, so it is checked here.
		if ( counterAttack ) CheckAttackType( creature );

		// The minimum keeps timer above zero, so a zero delay still spawns the projectile on the
		// next FixedUpdate.
		timer = Mathf.Max( mountSpawnDelay, float.Epsilon );
	}

	public override void StartTurn( Creature creature ) {
		CheckAttackType( creature );
	}

	private void CheckAttackType( Creature creature ) {
		var units = battleScenario.units;
		// Resets to Range, then switches to Melee if any living unit of another faction is within
		// meleeAttackRange.
		attackType = AttackType.Range;

		for ( int n = 0; n < units.Count; n++ ) {
			var unit = units[n];

			if ( unit.alive && unit.faction != creature.faction && Utils.IsRangeLow( creature.position, unit.position, meleeAttackRange ) ) {
				attackType = AttackType.Melee;
				break;
			}
		}
	}

}
