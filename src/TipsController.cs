/*
 * Runs tutorial steps in list order and keeps progress in PlayerPrefs under its id. The current
 * step survives restarts, and a finished tutorial never starts again.
 */
using System.Collections.Generic;
using UnityEngine;

public class TipsController : MonoBehaviour
{
  public List<TipController> tips;
  public string id = "world";

  private string STATE => string.Format("tips.{0}.state", this.id);

  private string DONE => string.Format("tips.{0}.done", this.id);

  public int state
  {
    get => PlayerPrefs.GetInt(this.STATE);
    set => PlayerPrefs.SetInt(this.STATE, value);
  }

  public bool done
  {
    get => PlayerPrefs.GetInt(this.DONE) > 0;
    set => PlayerPrefs.SetInt(this.DONE, value ? 1 : 0);
  }

  private void Start()
  {
    if (this.done)
      return;
    for (int index = 0; index < this.tips.Count; ++index)
    {
      // Every step is initialised, not only the current one, so steps such as SpyglassTip can hide
      // their controls up front.
      this.tips[index].Init();
      this.tips[index].onEnded += this.OnEnded;
    }
    this.tips[this.state].Activate();
  }

  private void OnEnded(TipController tipController)
  {
    // With 4 steps, ending step 3 sets state to 4 and marks the tutorial done.
    ++this.state;
    if (this.state < this.tips.Count)
      this.tips[this.state].Activate();
    else
      this.done = true;
  }
}
