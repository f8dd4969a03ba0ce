/*
 * Write-only properties that push an artifact's title, description text and icon texture straight
 * into their child label and icon view.
 */
using UnityEngine;

public class ArtifactRewardView : UIContainer {
    public UIText titleLabel;
    public UIText infoLabel;

    public UIView iconView;

    public string title {
        set {
            titleLabel.text = value;
        }
    }

    public string info {
        set {
            infoLabel.text = value;
        }
    }

    public Texture icon {
        set {
            iconView.texture = value;
        }
    }
}
