/*
 * Links a unit and a turn in both directions and announces when the turn is finished.
 */
using System;
using UnityEngine;

[Serializable]
public class Turn
{
  public int session;
  public Unit owner;

  public event Action<Turn> onFinished;

  public void Init(Unit unit)
  {
    // Clears the previous owner's back-reference so it no longer points at this turn.
    if ((UnityEngine.Object) this.owner != (UnityEngine.Object) null)
      this.owner.turn = (Turn) null;
    this.owner = unit;
    if (!((UnityEngine.Object) this.owner != (UnityEngine.Object) null))
      return;
    this.owner.turn = this;
  }

  public void ReleaseUnit()
  {
    // Only the unit's link is cleared; owner keeps its value.
    if (!((UnityEngine.Object) this.owner != (UnityEngine.Object) null))
      return;
    this.owner.turn = (Turn) null;
  }

  public void Finish()
  {
    if (this.onFinished == null)
      return;
    this.onFinished(this);
  }
}
