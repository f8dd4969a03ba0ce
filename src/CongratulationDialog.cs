/*
 * Announces a captured castle, either together with a completed contract or on its own. Each
 * overload selects the indicator layout and fills the header, info and reward labels before
 * showing.
 */
using UnityEngine;

public class CongratulationDialog : Dialog {
    private const string HEADER_FORMAT = "You've captured Castle {0}!";
    private const string CONTRACT_FORMAT = "{0} was captured.";

    private const string PROMOTION_FORMAT = "King admires your bravery and promotes you to {0}.";
    private const string MOTIVATION_FORMAT = "King admires your bravery and puts high hopes on you.";

    public UIButton doneButton;

    public UIText rewardLabel;
    public UIText headerLabel;
    public UIText infoLabel;

    public UIIndicator type;

    void Start () {
        doneButton.onClicked += (arg0) => {
            Close();
        };
	}

    public void Show(Castle castle, Contract contract) {
        // State 0 is the castle-plus-contract layout, and the reward is the sum of both, e.g. 500
        // for the castle plus 300 for the contract shows 800.
        type.SetState(0);

        headerLabel.text = string.Format(HEADER_FORMAT, castle.name);
        infoLabel.text = string.Format(CONTRACT_FORMAT, contract.person);
        rewardLabel.text = (castle.reward + contract.reward).ToString();

        Show();
    }

    public void Show(Castle castle) {
        headerLabel.text = string.Format(HEADER_FORMAT, castle.name);
        
        // State 1 is the castle-only layout, showing only the castle reward.
        type.SetState(1);

        rewardLabel.text = castle.reward.ToString();

        Show();
    }
}
