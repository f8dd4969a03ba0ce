/*
 * Surrender confirmation showing a gold amount. Cancel closes the dialog, while surrender only
 * raises onSurrender and does not close it. The optional flag disables the surrender button.
 */
using System;

public class SurrenderDialog : Dialog
{
    public event Action<SurrenderDialog> onSurrender; 

    public UIButton cancelButton;
    public UIButton surrenderButton;

    public UIText goldLabel;

    private void Start()
    {
        cancelButton.onClicked += (button) => { Close(); };
        surrenderButton.onClicked += (button) =>
        {
            if (onSurrender != null)
            {
                onSurrender(this);
            }
        };
    }

    public void Show(int gold, bool disable = false)
    {
        goldLabel.text = gold.ToString();
        surrenderButton.disable = disable;

        base.Show();
    }
}
