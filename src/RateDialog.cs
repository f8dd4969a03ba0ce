/*
 * Forwards clicks on its rate and skip buttons as this dialog's own events, raised only when a
 * listener is attached.
 */
using System;
using UnityEngine;

public class RateDialog : Dialog {

    public UIButton rateButton;
    public UIButton skipButton;

    public event Action<RateDialog> onSkipClicked;
    public event Action<RateDialog> onRateClicked;

    void Start() {
        rateButton.onClicked += (a) => { if (onRateClicked != null) onRateClicked(this); };
        skipButton.onClicked += (a) => { if (onSkipClicked != null) onSkipClicked(this); };
    }
}
