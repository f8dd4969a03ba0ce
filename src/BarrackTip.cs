/*
 * Tutorial step that puts an arrow over each listed barrack and ends the first time any one of
 * them is used, removing every arrow and handler.
 */
using System.Collections.Generic;

public class BarrackTip : TipController
{
  public Barrack[] barracks;
  public Effect arrow;
  private HUD hud;
  private List<Effect> arrows = new List<Effect>();

  public override void Activate()
  {
    for (int index = 0; index < this.barracks.Length; ++index)
    {
      Barrack barrack = this.barracks[index];
      barrack.onAct += this.OnAct;
      // Arrows are added in barrack order, so arrows[index] belongs to barracks[index] when they
      // are removed.
      this.arrows.Add(this.arrow.Instantiate(barrack.position, UnityEngine.Quaternion.identity));
    }
    this.hud = UIController.Find<HUD>();
    this.hud.tips.SetState(3);
  }

  private void OnAct(InteractiveElement element)
  {
    for (int index = 0; index < this.barracks.Length; ++index)
    {
      Barrack barrack = this.barracks[index];
      barrack.onAct -= this.OnAct;
      // Any barrack's use ends the step for all of them.
      this.arrows[index].Remove();
    }
    this.hud.tips.SetState(0);
    this.Complete();
  }
}
