/*
 * Generic message dialog: sets the title and body text, then shows; the done button closes it.
 */
using UnityEngine;

public class MessageDialog : Dialog {
    public UIButton doneButton;

    public UIText titleLabel;
    public UIText textLabel;

	void Start () {
        doneButton.onClicked += (arg0) => {
            Close();
        };
	}

    public void Show(string title, string text) {
        titleLabel.text = title;
        textLabel.text = text;
        Show();
    }
}
