/*
 * While the view is shown, pulses its alpha between alpha.min and alpha.min + alpha.max; with 0.2
 * and 0.8 that is 0.2 to 1.
 */
using UnityEngine;

public class UIAlphaBlinkAnimation : AObject
{
  public UIView view;
  public Interval alpha;
  public float speed;

  private void Update()
  {
    if (!this.view.show)
      return;
    this.view.alpha = this.alpha.min + Mathf.PingPong(Time.time * this.speed, this.alpha.max);
  }

  public void Play()
  {
  }

  public void Stop()
  {
  }
}
