/*
 * Reports a captured contract target by formatting the person's name into the message and showing
 * the contract reward; the done button only closes it.
 */
using UnityEngine;

public class ContractDialog : Dialog {
    private const string TEXT_FORMAT = "You've captured {0}";

    public UIButton doneButton;

    public UIText textLabel;
    public UIText rewardLabel;

	void Start () {
        doneButton.onClicked += (arg0) => {
            Close();
        };
	}

    public void Show(Contract contract) {
        textLabel.text = string.Format(TEXT_FORMAT, contract.person);
        rewardLabel.text = contract.reward.ToString();
        Show();
    }
}
