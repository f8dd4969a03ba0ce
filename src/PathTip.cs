/*
 * Tutorial step that shows its HUD tip and ends when a path is first set for a hero; the handler
 * removes itself so Complete runs once.
 */
public class PathTip : TipController
{
  private HUD hud;

  public override void Activate()
  {
    HeroController heroController = HeroController.Find();
    heroController.onSetPath += this.OnSetPath;
    this.hud = UIController.Find<HUD>();
    this.hud.tips.SetState(1);
  }

  private void OnSetPath(HeroController heroController, Hero hero)
  {
    heroController.onSetPath -= this.OnSetPath;
    this.hud.tips.SetState(0);
    this.Complete();
  }
}
