/*
 * A creature stack on the battlefield that coordinates its Movement, AttackLogic, DefenceLogic,
 * CreatureView and buffs. The state field records what the creature is doing, so that the
 * completion callbacks know what comes next. A path ending in the Attack state starts the attack,
 * and a hit that resolves in the CounterAttack state strikes back. Health is tracked as a unit
 * count capped at the count given to Init. Buffs are updated at each turn start, and a paralyzed
 * creature passes its turn straight away.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Creature : Unit {

	//fields

	private const string NO_SPECIAL = "NO SPECIAL ABILITIES";
	private const bool DEBUG = false;

	public const int MAX_CREATURE_COUNT = 999;
	public const int MAX_MORALE = 2;
	public MoraleGroup moraleGroup;

	public int speed;
	public int count;

	public int price;
	public int fee;
	public int rank;
	public Texture icon;

	public AttackLogic attackLogic;
	public DefenceLogic defenceLogic;
	public Movement movement;
	public CreatureView view;

	public State state;
	public Creature target;

	public List<Buff> buffs;
	public bool paralyze;
    public string ability;

    private Quaternion defaultRotation;

	//properties

	public int limitCount { get; private set; }
	/// <summary>
	/// Read through AttackLogic, so RangeAttack can switch it between Range and Melee at run time.
	/// </summary>
	public AttackType attackType { get { return attackLogic.GetAttackType(); } }
	public int troopIndex { get; set; }
    /// <summary>
    /// Falls back to NO_SPECIAL when ability is empty.
    /// </summary>
    public string special { get { return ability.Length > 0 ? ability : NO_SPECIAL; } }

	/// <returns>true when creature is alive</returns>
	public override bool alive { get { return count > 0; } }
	public Vector3 aimPoint { get { return position + Vector3.up; } }
	public float hitPoints { get { return defenceLogic.hitPoints; } }
	/// <summary>
	/// Total rolled damage for the whole stack, taking a fresh roll on each read.
	/// </summary>
	public float damage { get { return attackLogic.damage * count; } }
	public bool tired { get { return defenceLogic.tired; } }
	public float health { get { return defenceLogic.health; } }
	public int morale { get { return attackLogic.morale; } }
	/// <summary>
	/// Lost units times per-unit hit points, plus the partial damage DefenceLogic reports. With
	/// hitPoints 10, limitCount 20, count 17 and a defence injury of 4, the result is 34.
	/// </summary>
	public float injury { get { return hitPoints * ( limitCount - count ) + defenceLogic.injury; } }

	//events

	public event Action<Creature, int> onCountUpdated;
	public event Action<Creature> onHit;

	//functions

	private void Start () {
		movement.onPathCompleted += OnPathCompleted;
		attackLogic.onAttackCompleted += OnAttackCompleted;
		defenceLogic.onDefenceCompleted += OnDefenceCompleted;
		InitInWorld();
	}


	private void OnAttackCompleted ( AttackLogic attackLogic ) {
	}

	/// <summary>
	/// The result is the number of units left after a hit. While any remain, a pending
	/// counter-attack is carried out with counterAttack true, and otherwise the turn ends.
	/// </summary>
	private void OnDefenceCompleted ( DefenceLogic defenceLogic, int result ) {
		SetCount( result, true );

		if ( result > 0 ) {
			if ( state == State.CounterAttack ) {
				Attack ( target, true );
			}
			else {
				FinishTurn();
			}
		}
		else {
			//dead
			Die();
			FinishTurn();
		}
	}

	/// <summary>
	/// The creature is put back into the world at its new position before it acts on its state.
	/// </summary>
	private void OnPathCompleted( Movement movement ) {
		InitInWorld();

		switch ( state ) {
			case State.Move: FinishTurn(); break;
			case State.Attack: Attack ( target ); break;
		}
	}

	/// <summary>
	/// Moves first and attacks when the path completes, through OnPathCompleted.
	/// </summary>
	public void Attack( Vector3 point, Creature target ) {
		state = State.Attack;
		this.target = target;
		movement.Move ( point );
	}

	/// <summary>
	/// The state and target are cleared here, which returns the creature to None before the
	/// defender's callbacks run.
	/// </summary>
	public void Attack ( Creature target, bool counterAttack = false ) {
		view.Attack( target.position );
		attackLogic.Attack( target, this, counterAttack );
		TransferTurn( target );
		this.target = null;
		state = State.None;
	}

	public bool Move( Vector3 point ) {
		state = State.Move;
		return movement.Move( point );
	}

	public void Defence () {
		defenceLogic.Defence();
		FinishTurn ();
	}

	public void Die () {
		state = State.Dead;
		view.Die();
		RemoveFromWorld();
		movement.Remove();
		Remove();
	}



	/// <summary>
	/// Counter-attack eligibility is decided from the incoming strike before damage is applied. It
	/// sets target and state so OnDefenceCompleted can strike back. onHit is raised last, after the
	/// damage, and BuffSleep relies on it to wake the creature.
	/// </summary>
	public void Hit( Strike strike, Creature enemy ) {
		if ( enemy != null && defenceLogic.IsCounterAttackAvailable( strike ) ) {
			target = enemy;
			state = State.CounterAttack;
		}

		view.Hit();
		defenceLogic.Hit( strike, count );

		if ( onHit != null ) onHit( this );
	}

	public void Heal( float value ) {
		int heal = defenceLogic.Heal( value );
		// DefenceLogic turns healing into whole units, and the count never goes above limitCount.
		// No damage popup is shown.
		SetCount( Mathf.Min ( count + heal, limitCount ), false );
	}

	/// <summary>
	/// With animate on, a loss from 10 to 7 shows a "-3" popup through the view. The stored count
	/// is clamped between 0 and MAX_CREATURE_COUNT.
	/// </summary>
	public void SetCount( int value, bool animate = true ) {

		if ( animate ) {
			int diff = count - value;
			if ( diff < 0 ) diff = count ;

			count = Mathf.Clamp( value, 0, MAX_CREATURE_COUNT );
			view.SetUnitCount( value, diff );
		}
		else {
			count = Mathf.Clamp( value, 0, MAX_CREATURE_COUNT );
			view.SetUnitCount( value );
		}

		if ( onCountUpdated != null ) onCountUpdated( this, value );
	}

	public void Init( int count, string faction, Quaternion defaultRotation ) {
		this.faction = faction;
		this.defaultRotation = defaultRotation;

		// The starting count becomes the ceiling for Heal and the base for injury.
		limitCount = count;

		view.SetFaction( faction );
		SetCount( count, false );
	}

	public void Init( int count, string faction, Quaternion defaultRotation, int morale ) {
		Init( count, faction, defaultRotation );

		attackLogic.Init( morale, count );
	}

	public void Init( int count, string faction, Quaternion defaultRotation, int attack, int armor, int speed, float initiative, int morale ) {
		Init( count, faction, defaultRotation );

		// These values are added to the ones set on the prefab, not substituted for them.
		this.speed += speed;
		this.initiative += initiative;

		attackLogic.Init( attack, morale, count );
		defenceLogic.Init( armor, count );
	}

	//buff

	public void AddBuff( Buff buff ) {
		// A buff that is already present is not listed twice, but ApplyBuff still runs again,
		// which lets timed buffs refresh.
		if ( !buffs.Contains( buff ) ) {
			buffs.Add( buff );
		}

		buff.ApplyBuff( this );

		view.SetBuff( buff.iconIndex );
	}

	/// <summary>
	/// The icon falls back to the most recently added buff that remains, or is hidden with -1.
	/// </summary>
	public void RemoveBuff( Buff buff ) {
		buffs.Remove( buff );

		if ( buffs.Count > 0 ) {
			view.SetBuff( buffs[buffs.Count - 1].iconIndex );
		}
		else {
			view.SetBuff( -1 );
		}
	}

	//turn

	public override void StartTurn(Turn turn) {
		// The Turn is initialised before the buffs run, so a paralyzed creature can still finish
		// it.
		turn.Init ( this );

		// The index advances only when a buff is kept, because Finish removes the entry at n.
		for ( int n = 0; n < buffs.Count; ) {
			Buff buff = buffs[n];

			if ( buff.UpdateBuff ( this ) == Buff.Result.Finish ) {
				buffs.RemoveAt(n);

				if ( buffs.Count > 0 ) {
					view.SetBuff( buffs[buffs.Count - 1].iconIndex );
				}
				else {
					view.SetBuff( -1 );
				}
			}
			else {
				n++;
			}
		}

		// The check comes after the buff updates, so a sleep that expires this turn lets the
		// creature act.
		if ( paralyze ) {
			FinishTurn();
		}
		else {
			attackLogic.StartTurn( this );
			defenceLogic.StartTurn( this );
			base.StartTurn(turn);
		}
	}

	public override void FinishTurn () {
		target = null;
		state = State.None;
		base.FinishTurn ();
	}

	/// <summary>
	/// Restores the facing the creature had before it turned to attack.
	/// </summary>
	public override void OnTurnFinished ( Turn turn ) {
		view.SetRotation( defaultRotation );
	}

	/// <summary>
	/// debug purpose
	/// </summary>
	private void OnDrawGizmosSelected () {
		Gizmos.color = Color.yellow;
		Gizmos.DrawSphere ( aimPoint, 0.25f );
	}

	public enum State { None, Move, Attack, CounterAttack, Defence, Feedback, Dead }

}
