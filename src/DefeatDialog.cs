/*
 * Defeat notice whose only button closes it, raising onClosed for subscribers.
 */
using UnityEngine;

public class DefeatDialog : Dialog {
    public UIButton doneButton;

	void Start () {
        doneButton.onClicked += (arg0) => {
            Close();
        };
	}
}
