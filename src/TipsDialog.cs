/*
 * Dialog that closes when its done button is clicked.
 */
#nullable disable
public class TipsDialog : Dialog
{
  public UIButton doneButton;

  private void Start()
  {
    this.doneButton.onClicked += (System.Action<UIButton>) (a => this.Close());
  }
}
