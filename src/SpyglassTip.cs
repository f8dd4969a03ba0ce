/*
 * Tutorial step for the info button. Init hides the button. Activation shows it blinking with a
 * tip until the first click, which stops the blink and ends the step.
 */
public class SpyglassTip : TipController
{
  private HUD hud;

  public override void Init()
  {
    this.hud = UIController.Find<HUD>();
    this.hud.infoButton.gameObject.SetActiveRecursively(false);
  }

  public override void Activate()
  {
    this.hud.infoButton.onClicked += this.OnInfoButtonClicked;
    this.hud.infoButton.gameObject.SetActiveRecursively(true);
    this.hud.infoButton.view.Blink(true);
    this.hud.tips.SetState(4);
  }

  private void OnInfoButtonClicked(UIButton button)
  {
    button.onClicked -= this.OnInfoButtonClicked;
    button.view.Blink(false);
    this.hud.tips.SetState(0);
    this.Complete();
  }
}
