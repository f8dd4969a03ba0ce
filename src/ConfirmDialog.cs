/*
 * Confirmation dialog with header and body text; OK raises onConfirmed and Cancel closes.
 */
using UnityEngine;

public class ConfirmDialog : Dialog {
    public UIButton okButton;
    public UIButton cancelButton;
    public UIText textLabel;
    public UIText headerLabel;

	void Start () {
        okButton.onClicked += (arg0) => {
            Confirm();
        };

        cancelButton.onClicked += (arg0) => {
            Close();
        };
	}

    public event System.Action<ConfirmDialog> onConfirmed;

    public void Show(string header, string text) {
        headerLabel.text = header;
        textLabel.text = text;

        Show();
    }

    /// <summary>
    /// Raising onConfirmed does not close the dialog, so subscribers call Close themselves if it
    /// should go away.
    /// </summary>
    public void Confirm() {
        if (onConfirmed != null) {
            onConfirmed(this);
        }
    }
}
