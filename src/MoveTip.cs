/*
 * Tutorial step that shows its HUD tip and ends on the first hero move; the handler removes itself
 * so Complete runs once.
 */
#nullable disable
public class MoveTip : TipController
{
  private HUD hud;

  public override void Activate()
  {
    HeroController heroController = HeroController.Find();
    heroController.onHeroMove += new System.Action<HeroController, Hero>(this.OnHeroMove);
    this.hud = UIController.Find<HUD>();
    this.hud.tips.SetState(2);
  }

  private void OnHeroMove(HeroController heroController, Hero hero)
  {
    heroController.onHeroMove -= new System.Action<HeroController, Hero>(this.OnHeroMove);
    this.hud.tips.SetState(0);
    this.Complete();
  }
}
