/*
 * Runs the relic quest. The day limit comes from the difficulty table, and each new day updates
 * the HUD countdown and fails the quest once no days are left. Opening the relic map spawns the
 * relic, and taking the relic completes the quest. Both endings mark the scenario finished, show
 * the final dialog, play a sound and raise the base event; closing that dialog quits the player.
 */
using UnityEngine;

public class GrailScenario : WorldScenario
{
#pragma warning disable 649 // Field 'GrailScenario.grail' is never assigned to, and will always have its default value 'null'.
  /// <summary>
  /// Set through Unity serialization, which is why the never-assigned warning is silenced.
  /// </summary>
  public Grail grail;
#pragma warning restore 649
  private HUD hud;
  private WorldTime worldTime;
  private int days;
  /// <summary>
  /// Day limits indexed by Player.difficulty; index 2 gives the player 600 days.
  /// </summary>
  public int[] difficulty = new int[]
    {
      1000,
      800,
      600
    };

  private void Start()
  {
    this.days = this.difficulty[Player.difficulty];
    this.hud = UIController.Find<HUD>();
    this.worldTime = WorldTime.Find();
    this.worldTime.onNextDay += this.OnNextDay;
    // hud and worldTime must be set before this direct call because it writes to the HUD; it fills
    // the countdown before the first day change.
    this.OnNextDay(this.worldTime);
    this.player.onGrailMapOpened += this.OnGrailMapOpened;
    this.grail.onGrailTaken += this.OnGrailTaken;
    this.StartScenario();
  }

  private void OnGrailMapOpened(Player player)
  {
    this.grail.Spawn();
    GrailMapScreen screen = ScreenController.Find<GrailMapScreen>();
    screen.Show();
  }

  private void OnGrailTaken(Grail grail) => this.Complete();

  public override void Complete()
  {
    this.finished = true;
    // Records the number of days used, taken from worldTime.
    Highscores.AddHighscore(player.rank, player.score, this.worldTime.days);
    this.hud.finalDialog.onClosed += this.OnDialogClosed;
    this.hud.finalDialog.Show(true, this.player.score);
    SoundManager.PlayClip(SoundManager.Clip.Victory);
    base.Complete();
  }

  public override void Fail()
  {
    this.finished = true;
    this.hud.finalDialog.onClosed += this.OnDialogClosed;
    this.hud.finalDialog.Show(false, this.player.score);
    SoundManager.PlayClip(SoundManager.Clip.Defeat);
    base.Fail();
  }

  private void OnNextDay(WorldTime worldTime)
  {
    // Days left: a 600-day limit on day 598 gives 2, and at 0 or below the quest fails.
    int daysLeft = this.days - worldTime.days;
    this.hud.playerStatusBar.days = daysLeft;
    this.hud.playerStatusBar.day = worldTime.day;
    if (daysLeft > 0)
      return;
    this.Fail();
  }

  private void OnDialogClosed(Dialog dialog)
  {
    // Removes itself so the dialog does not keep this handler for a later showing.
    dialog.onClosed -= this.OnDialogClosed;
    this.player.Quit();
  }
}
