/*
 * Melee attack that applies a stack-sized strike after hitDelay and reports completion after
 * attackDelay. A chance roll can double the strike.
 */
using System;
using UnityEngine;


public class MeleeAttack : AttackLogic {


	//fields

	public float hitDelay = 0.5f;
	public float attackDelay = 1;
	public float doubleDamageChance;

	private float hitTimer;
	private float attackTimer;
	private Creature target;
	private Creature creature;

	//properties

	private Strike strike { get { var value = damage * creature.count; value += value * attack * ATTACK_RATIO; if ( UnityEngine.Random.value < doubleDamageChance ) value *= 2;return new Strike( attackType, damageType, value, hidden, counterAttack ); } }

	//functions

	void FixedUpdate () {
		float dt = Time.deltaTime;

		if ( hitTimer > 0 ) {
			hitTimer -= dt;

			if ( hitTimer <= 0 ) {
				target.Hit( strike, creature );
			}
		}

		// Completion is timed apart from the hit, so attackDelay can end before or after the hit
		// lands.
		if ( attackTimer > 0 ) {
			attackTimer -= dt;

			if ( attackTimer <= 0 ) {
				AttackComplete();
			}
		}
	}

	public override void Attack( Creature target, Creature creature, bool counterAttack = false ) {
		this.target = target;
		this.creature = creature;
		this.counterAttack = counterAttack;

		hitTimer = hitDelay;
		attackTimer = attackDelay;
	}

}
