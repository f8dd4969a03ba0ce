/*
 * Dialog that closes when its done button is clicked.
 */
public class TipsDialog : Dialog
{
  public UIButton doneButton;

  private void Start()
  {
    this.doneButton.onClicked += a => this.Close();
  }
}
