/*
 * Attack that hits after hitDelay and, unless the target is Undead, heals the attacker after a
 * further healDelay. The heal is the damage the target's defence would take times lifeDrainRate.
 * attackDelay, counted separately, decides when the attack is reported complete.
 */
using UnityEngine;


public class LifeDrainAttack : AttackLogic {

	//fields

	public float hitDelay = 0.5f;
	public float healDelay = 0.25f;
	public float attackDelay = 1;
	public float lifeDrainRate = 1;

	private float hitTimer;
	private float healTimer;
	private float attackTimer;
	private Creature target;
	private Creature creature;
	private float heal;

	//properties

	private Strike strike { get { var value = damage * creature.count; value += value * attack * ATTACK_RATIO; return new Strike( attackType, damageType, value, hidden, counterAttack ); } }

	//functions

	void FixedUpdate () {
		float dt = Time.deltaTime;

		if ( hitTimer > 0 ) {
			hitTimer -= dt;

			if ( hitTimer <= 0 ) {
				target.Hit( strike, creature );

				if ( target.moraleGroup != MoraleGroup.Undead ) {
					// The strike here is a fresh roll, separate from the one passed to Hit.
					heal = target.defenceLogic.GetDamage( strike ) * lifeDrainRate;
					healTimer = healDelay;
				}
			}
		}

		// Completion is timed independently of the hit and heal timers.
		if ( attackTimer > 0 ) {
			attackTimer -= dt;

			if ( attackTimer <= 0 ) {
				AttackComplete();
			}
		}

		if ( healTimer > 0 ) {
			healTimer -= dt;

			if ( healTimer <= 0 ) {
				creature.Heal( heal );
			}
		}
	}

	/// <summary>
	/// Arms the timers. FixedUpdate does the rest, and stored target and creature are kept until
	/// the next Attack.
	/// </summary>
	public override void Attack( Creature target, Creature creature, bool counterAttack = false ) {
		this.target = target;
		this.creature = creature;
		this.counterAttack = counterAttack;

		hitTimer = hitDelay;
		attackTimer = attackDelay;
	}

}
