/*
 * Write-only properties that pass a scroll's name and icon to the child label and icon view.
 */
using UnityEngine;

public class ScrollRewardView : UIContainer {
    public UIText titleLabel;

    public UIView iconView;

    public string title {
        set {
            titleLabel.text = value;
        }
    }

    public Texture icon {
        set {
            iconView.texture = value;
        }
    }
}
