/*
 * Artifact button look: while visible it shows either the icon view or the disabled view, and
 * pressing scales the icon by pressedScale.
 */
using UnityEngine;

public class UIArtifactButtonView : UIButtonView
{
  public UIView disable;
  public UIView view;
  public float pressedScale;
  private bool isDisabled;
  private bool isVisible;

  public Texture icon
  {
    set => this.view.texture = value;
  }

  public override void Show(bool value)
  {
    this.isVisible = value;
    this.disable.show = this.isVisible && this.isDisabled;
    this.view.show = this.isVisible && !this.isDisabled;
    // Resets the scale so a press left over from before hiding does not persist.
    this.view.scale = Vector3.one;
  }

  public override void Press(bool value)
  {
    this.view.scale = value ? Vector3.one * this.pressedScale : Vector3.one;
  }

  public override void Disable(bool value)
  {
    this.isDisabled = value;
    this.disable.show = this.isVisible && this.isDisabled;
    this.view.show = this.isVisible && !this.isDisabled;
  }
}
