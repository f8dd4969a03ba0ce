/*
 * Reward popup with five layouts, one per Type value. Each Show method takes the title from the
 * matching entry of titles and switches the indicator to that state. It then fills the relevant
 * child view and shows the dialog.
 */
using UnityEngine;

public class RewardDialog : Dialog {
    /// <summary>
    /// Values serve as indicator states and as indexes into titles, so their order must match both.
    /// </summary>
    public enum Type {
        Reward,
        GoldChest,
        Map,
        Artifact,
        Scroll
    };

    public UIButton doneButton;

    public UIText titleLabel;

    public UIIndicator dialogType;
    public GoldRewardView rewardView;
    public GoldRewardView chestView;
    public ArtifactRewardView artifactView;
    public ScrollRewardView scrollView;

	void Start () {
        doneButton.onClicked += (arg0) => {
            Close();
        };
	}

    /// <summary>
    /// Indexed by Type; GoldChest and Scroll both read "Chest".
    /// </summary>
    readonly string[] titles = {"Reward", "Chest", "Grail Map", "Artifact", "Chest"};

    /// <summary>
    /// The map layout needs no data, so only the title and state are set.
    /// </summary>
    public void ShowMapPiece() {
        int state = (int)Type.Map;
        titleLabel.text = titles[state];
        dialogType.SetState(state);
        Show();
    }

    public void ShowGoldChest(int gold) {
        int state = (int)Type.GoldChest;
        titleLabel.text = titles[state];
        dialogType.SetState(state);
        // The chest and plain reward layouts use separate gold views, each inside its own layout.
        chestView.gold = gold;
        Show();
    }

    public void ShowReward(int gold) {
        int state = (int)Type.Reward;
        titleLabel.text = titles[state];
        dialogType.SetState(state);
        rewardView.gold = gold;
        Show();
    }

    public void ShowArfifact(Artifact artifact) {
        int state = (int)Type.Artifact;
        titleLabel.text = titles[state];
        dialogType.SetState(state);
        artifactView.title = artifact.name;
        artifactView.info = artifact.description;
        artifactView.icon = artifact.icon;
        Show();
    }

    public void ShowScroll(MagicScroll scroll) {
        int state = (int)Type.Scroll;
        titleLabel.text = titles[state];
        dialogType.SetState(state);
        scrollView.title = scroll.name;
        scrollView.icon = scroll.icon;
        Show();
    }
}
