/*
 * Button look built from normal, pressed, disabled and highlight elements. Each change recomputes
 * which elements are shown from the cached visible, disabled and blinking flags. While blinking,
 * the highlight alpha pulses.
 */
using UnityEngine;

public class UIBlinkingButtonView : UIButtonView
{
  public UIElement normal;
  public UIElement pressed;
  public UIElement disable;
  public UIView highlight;
  public Interval alpha;
  public float speed;
  private bool isDisable;
  private bool isVisible;
  private bool isBlinking;

  public override void Show(bool value)
  {
    this.isVisible = value;
    this.normal.show = value && !this.isDisable;
    // The highlight shows only when the button is visible, enabled and blinking.
    this.highlight.show = value && !this.isDisable && this.isBlinking;
    this.disable.show = value && this.isDisable;
    // Showing always starts in the unpressed look.
    this.pressed.show = false;
  }

  public override void Blink(bool value)
  {
    this.isBlinking = value;
    this.highlight.show = this.isVisible && !this.isDisable && this.isBlinking;
  }

  public override void Press(bool value)
  {
    this.normal.show = this.isVisible && !value;
    this.pressed.show = this.isVisible && value;
  }

  public override void Disable(bool value)
  {
    this.isDisable = value;
    this.normal.show = this.isVisible && !this.isDisable;
    this.disable.show = this.isVisible && this.isDisable;
    this.highlight.show = this.isVisible && !this.isDisable && this.isBlinking;
  }

  private void FixedUpdate()
  {
    if (!this.isVisible || !this.isBlinking)
      return;
    // Ping-pongs a factor from 0 to 1 and back on real time, one cycle every 2 / speed seconds,
    // and passes it to alpha.Lerp.
    this.highlight.alpha = this.alpha.Lerp(Mathf.PingPong(Time.realtimeSinceStartup * this.speed, 1f));
  }
}
