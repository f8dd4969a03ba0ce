/*
 * Lets the player pick a value from 1 to 7 on a slider, reset to 1 on each Show, and raises
 * onWaitConfirmed with the chosen value; the done button does not close the dialog.
 */
using UnityEngine;

public class WaitDialog : Dialog {
    public UIButton doneButton;
    public UIButton exitButton;

    public UISlider timeSlider;

	// Use this for initialization
	void Start () {
        doneButton.onClicked += (arg0) => {
            if (onWaitConfirmed != null) {
                onWaitConfirmed(this, timeSlider.currentValue);
            }
        };

        exitButton.onClicked += (arg0) => {
            Close();
        };
	}

    public override void Show() {
        timeSlider.minValue = 1;
        timeSlider.maxValue = 7;
        timeSlider.SetValue(1, false);

        base.Show();
    }

    public event System.Action<WaitDialog, int> onWaitConfirmed;
}
