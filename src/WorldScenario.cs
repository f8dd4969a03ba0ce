/*
 * Base for map scenarios. It finds the player and the scenario object lazily and caches both. It
 * keeps a per-player finished flag in PlayerPrefs and computes weekly income. It also raises
 * static start and finish events, which subclasses trigger through StartScenario, Complete and
 * Fail.
 */
using System;
using UnityEngine;

public class WorldScenario : MonoBehaviour
{
  private const string MAP_FORMAT = "Map{0}";
  private Player playerReference;
  private static WorldScenario scenarioReference;
  public int weekSalary = 100;
  public int rankBonus = 50;
  public int castleBonus = 25;

  /// <summary>
  /// Static, so subscribers hear every scenario and stay subscribed across scenes until they remove
  /// themselves.
  /// </summary>
  public static event Action<WorldScenario> onScenarioStarted;

  public static event Action<WorldScenario, bool> onScenarioFinished;

  /// <summary>
  /// The key holds Player.id, so each player profile has its own finished flag; IsScenarioFinished
  /// builds the same key for any id.
  /// </summary>
  private static string FINISHED
  {
    get => string.Format("player.{0}.scenario.finished", Player.id);
  }

  public bool finished
  {
    get => PlayerPrefs.GetInt(WorldScenario.FINISHED) > 0;
    set => PlayerPrefs.SetInt(WorldScenario.FINISHED, value ? 1 : 0);
  }

  protected Player player
  {
    get
    {
      if (this.playerReference == null)
        this.playerReference = Player.Find();
      return this.playerReference;
    }
  }

  public static WorldScenario Find()
  {
    if (WorldScenario.scenarioReference == null)
      WorldScenario.scenarioReference = (WorldScenario) UnityEngine.Object.FindObjectOfType(typeof (WorldScenario));
    return WorldScenario.scenarioReference;
  }

  /// <summary>
  /// Shares the cache with Find and returns null when the cached scenario is not a T.
  /// </summary>
  public static T Find<T>() where T : WorldScenario
  {
    if (WorldScenario.scenarioReference == null)
      WorldScenario.scenarioReference = (WorldScenario) UnityEngine.Object.FindObjectOfType(typeof (WorldScenario));
    return WorldScenario.scenarioReference as T;
  }

  public static string GetMapName(int id) => string.Format(WorldScenario.MAP_FORMAT, id);

  /// <summary>
  /// Base pay plus a bonus per rank: with the defaults, rank 3 gives 100 + 3 × 50 = 250.
  /// </summary>
  public int GetWeekSalary(int rank) => this.weekSalary + rank * this.rankBonus;

  /// <summary>
  /// With the default 25 per castle, 4 castles give 100.
  /// </summary>
  public int GetWeekCastleTax(int castles) => castles * this.castleBonus;

  public static bool IsScenarioFinished(int playerID)
  {
    return PlayerPrefs.GetInt(string.Format("player.{0}.scenario.finished", playerID)) > 0;
  }

  public virtual void StartScenario()
  {
    if (WorldScenario.onScenarioStarted == null)
      return;
    WorldScenario.onScenarioStarted(this);
  }

  /// <summary>
  /// Passes true for victory; Fail passes false through the same event.
  /// </summary>
  public virtual void Complete()
  {
    if (WorldScenario.onScenarioFinished == null)
      return;
    WorldScenario.onScenarioFinished(this, true);
  }

  public virtual void Fail()
  {
    if (WorldScenario.onScenarioFinished == null)
      return;
    WorldScenario.onScenarioFinished(this, false);
  }
}
