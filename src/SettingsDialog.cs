/*
 * Settings dialog with a sensitivity slider and quit and close buttons; quit raises
 * onExitButtonClicked and slider changes raise onSensitivityUpdated.
 */
using UnityEngine;

public class SettingsDialog : Dialog {
    public UISlider sensitivitySlider;
    public UIButton quitButton;
    public UIButton closeButton;

	void Start () {
        closeButton.onClicked += (arg0) => {
            Close();
        };

        quitButton.onClicked += (arg0) => {
            if (onExitButtonClicked != null) {
                onExitButtonClicked(this);
            }
        };

        sensitivitySlider.onValueUpdated += (slider, value, animated) => {
            if (onSensitivityUpdated != null) {
                // Slider values are tenths, and the event receives the normalised position, e.g.
                // range 0.5 to 2 with slider 11 gives (1.1 - 0.5) / 1.5 = 0.4.
                onSensitivityUpdated(this, ((value / 10f) - minValue) / (maxValue - minValue));
            }
        };
	}

    private float minValue;
    private float maxValue;

    public void Show(float minValue, float maxValue, float sensitivity) {
        this.minValue = minValue;
        this.maxValue = maxValue;

        sensitivitySlider.minValue = (int)(minValue * 10f);
        sensitivitySlider.maxValue = (int)(maxValue * 10f);
        // Maps the 0 to 1 sensitivity onto the integer slider range, e.g. 0.4 over 5 to 20 gives
        // 11.
        sensitivitySlider.SetValue(Mathf.RoundToInt(Mathf.Lerp((int)(minValue * 10f), (int)(maxValue * 10f), sensitivity)), false);

        Show();
    }

    public event System.Action<SettingsDialog, float> onSensitivityUpdated;
    public event System.Action<SettingsDialog> onExitButtonClicked;
}
