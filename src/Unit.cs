/*
 * A turn-taking participant whose faction is its tag. StartTurn initialises the given Turn and
 * raises onTurnStarted, FinishTurn finishes the stored turn if one is set and raises
 * onTurnFinished, and Remove only raises onRemoved.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Unit : InteractiveElement {

	/// <summary>
	/// Инициатива юнита.
	/// </summary>
	public float initiative;

	public event Action<Unit> onRemoved;

	public event Action<Unit> onTurnStarted;

	public event Action<Unit> onTurnFinished;

	public Turn turn {
		get;
		set;
	}
	
	public string faction {
		get { return this.tag; }
		set { this.tag = value; }
	}

	public virtual bool alive {
		get { return true; }
	}


	public T Instantiate<T>( Vector3 position, Quaternion rotation ) where T : Unit {
		return (T) Instantiate(this, position, rotation);
	}

	public virtual void StartTurn( Turn turn ) {
		// This uses the passed turn. The turn property, which TransferTurn and FinishTurn read, is
		// not assigned here.
		turn.Init(this);
		if (onTurnStarted != null)
			onTurnStarted(this);
	}

	public virtual void TransferTurn( Unit unit ) {
		turn.Init(unit);
	}

	public virtual void FinishTurn() {
		if (this.turn != null)
			this.turn.Finish();
		if (onTurnFinished != null)
			onTurnFinished(this);
	}

	public virtual void OnTurnFinished( Turn turn ) { }

	public void Remove() {
		if ( onRemoved != null )
			onRemoved( this );
	}

	public class InitiativeComparer : Comparer<Unit> {
		
		public override int Compare( Unit a, Unit b ) {
			// Higher initiative sorts first: 5 against 3 returns -1.
			return a.initiative == b.initiative
				? 0
				: a.initiative > b.initiative ? -1 : 1;
		}
	}
}
