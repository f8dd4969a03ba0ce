/*
 * Battle message, such as the once-per-turn spell notice: shows a line of text and closes with its
 * done button or Escape.
 */
using UnityEngine;

public class BattleInfoDialog : Dialog {
	public UIButton doneButton;

	public UIText textLabel;

	void Start () {
		doneButton.onClicked += (arg0) => {
			Close();
		};
	}

	public void Show(string text) {
		textLabel.text = text;
		Show();
	}
}
