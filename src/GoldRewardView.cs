/*
 * Shows a gold amount by writing the integer as text into its label.
 */
using UnityEngine;

public class GoldRewardView : UIContainer {
    public UIText goldLabel;

    public int gold {
        set {
            goldLabel.text = value.ToString();
        }
    }
}
