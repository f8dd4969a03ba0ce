/*
 * Base for tutorial steps: Init and Activate are hooks for subclasses, and Complete raises onEnded
 * so the sequence moves on.
 */
using System;
using UnityEngine;

public class TipController : MonoBehaviour
{
  public event Action<TipController> onEnded;

  public virtual void Init()
  {
  }

  public virtual void Activate()
  {
  }

  public virtual void Complete()
  {
    if (this.onEnded == null)
      return;
    this.onEnded(this);
  }
}
