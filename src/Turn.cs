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
    if (this.owner != null)
      this.owner.turn = null;
    this.owner = unit;
    if (this.owner == null)
      return;
    this.owner.turn = this;
  }

  public void ReleaseUnit()
  {
    // Only the unit's link is cleared; owner keeps its value.
    if (this.owner == null)
      return;
    this.owner.turn = null;
  }

  public void Finish()
  {
    if (this.onFinished == null)
      return;
    this.onFinished(this);
  }
}
