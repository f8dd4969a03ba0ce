/*
 * Tutorial step that shows its HUD tip and ends on the first hero move; the handler removes itself
 * so Complete runs once.
 */
public class MoveTip : TipController
{
  private HUD hud;

  public override void Activate()
  {
    HeroController heroController = HeroController.Find();
    heroController.onHeroMove += this.OnHeroMove;
    this.hud = UIController.Find<HUD>();
    this.hud.tips.SetState(2);
  }

  private void OnHeroMove(HeroController heroController, Hero hero)
  {
    heroController.onHeroMove -= this.OnHeroMove;
    this.hud.tips.SetState(0);
    this.Complete();
  }
}
