/*
 * Base attack component for a creature: it holds the damage range, attack and morale, and it rolls
 * a damage value per unit. Subclasses override Attack to time the actual hit, then call
 * AttackComplete to raise onAttackCompleted. Morale narrows the roll to the lower or upper half of
 * the range.
 */
using System;
using UnityEngine;


public class AttackLogic : MonoBehaviour {


	//fields

	protected const float ATTACK_RATIO = 0.05f;
	protected const float DAMAGE_RATE = 1/3f;

	public float minDamage;
	public float maxDamage;
	public int attack;
	public int morale = 1;
	public AttackType attackType;
	public DamageType damageType;
	public bool hidden;

	//proerties

	public float damage { get { return Mathf.Lerp(GetMinDamage(morale), GetMaxDamage(morale), UnityEngine.Random.value);	 } }
	/// <summary>
	/// Subclasses set this in Attack so the Strike they build is marked as a counter-attack.
	/// </summary>
	public bool counterAttack { get; protected set; }

	//events

	public event Action<AttackLogic> onAttackCompleted;

	//functions

	public virtual void Init( int attack, int morale, int count ) {
		this.attack = attack;
		this.morale = morale;
	}

	/// <summary>
	/// Overload that keeps the attack value already set on the component.
	/// </summary>
	public virtual void Init( int morale, int count ) {
		this.morale = morale;
	}

	public virtual void StartTurn( Creature creature ) {

	}

	public virtual void Attack( Creature target, Creature creature, bool counterAttack ) {

	}

	/// <summary>
	/// Subclasses call this once their attack timing ends.
	/// </summary>
	public virtual void AttackComplete() {
		if ( onAttackCompleted != null ) onAttackCompleted( this );
	}

	public virtual AttackType GetAttackType() {
		return attackType;
	}


	public float GetMaxDamage ( int morale ) {
		return morale == 0 ? ( minDamage + maxDamage ) / 2 :  maxDamage;
	}

	public float GetMinDamage ( int morale ) {
		return morale == 2 ? ( minDamage + maxDamage ) / 2 : minDamage;
	}


}
