/*
 * Fills an achievement entry with its title and text and sets the icon state to 1 when complete,
 * otherwise 0.
 */
public class UIAchievementView : UIContainer
{
  public UIText titleLabel;
  public UIText textLabel;
  public UIIndicator iconType;

  public void SetData(string title, string text, bool complete = false)
  {
    this.titleLabel.text = title;
    this.textLabel.text = text;
    this.iconType.SetState(complete ? 1 : 0);
  }
}
