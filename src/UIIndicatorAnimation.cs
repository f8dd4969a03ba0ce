/*
 * Cycles a shown indicator through states 0 to stateCount − 1.
 */
using UnityEngine;

public class UIIndicatorAnimation : MonoBehaviour
{
  public UIIndicator indicator;
  public float animationDelay = 0.25f;
  private float timer;
  private float deltaTime = 0.033333335f;
  public int stateCount = 4;
  private int state;

  private void Update()
  {
    // The timer grows by a fixed 1/30 s per frame, not by real time. With the 0.25 delay, the
    // state changes every 8th frame.
    if (!this.indicator.show || (this.timer += this.deltaTime) <= this.animationDelay)
      return;
    this.timer = 0.0f;
    this.indicator.SetState(this.state++ % this.stateCount);
  }
}
