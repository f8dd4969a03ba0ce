/*
 * Screen showing the player's current contract details or an empty layout. On each Show it looks
 * up the contract by the name the player stores. It switches the indicator to the contract layer
 * only if that contract exists and is unfinished, then shows itself. An Escape press followed by
 * its release closes it.
 */
using UnityEngine;

public class ContractInfoScreen : ScreenController {
    /// <summary>
    /// Indicator states: 0 is the empty layout, 1 the filled contract layout.
    /// </summary>
    const int EMPTY_LAYER = 0;
    const int CONTRACT_LAYER = 1;

	public UIButton doneButton;

    public UIIndicator indicator;

    public UIText personLabel;
    public UIText locationLabel;
    public UIText rewardLabel;
    public UIText crimeLabel;

    public string person {
        set {
            personLabel.text = value;
        }
    }

    public string location {
        set {
            locationLabel.text = value;
        }
    }

    public int reward {
        set {
            rewardLabel.text = value.ToString();
        }
    }

    public string crime {
        set {
            crimeLabel.text = value;
        }
    }

    Player player;

	void Start () {
        // The player is resolved in Start, so Show called before Start would dereference a null
        // player.
        player = Player.Find();

        doneButton.onClicked += (arg0) => {
            Close();
        };
	}

    public override void Show() {
        // An empty contract string means there is no active contract.
        if (player.contract.Length > 0) {
            Contract contract = Contract.Find(player.contract);
            if (contract != null && !contract.finished) {
                SetContract(contract);
                indicator.SetState(CONTRACT_LAYER);
            }
            else {
                indicator.SetState(EMPTY_LAYER);
            }
        }
        else {
            indicator.SetState(EMPTY_LAYER);
        }

        base.Show();
    }

    /// <summary>
    /// Each write-only property forwards one field to its label, with the reward converted to text.
    /// </summary>
    public void SetContract(Contract contract) {
        person = contract.person;

        location = contract.location;

        reward = contract.reward;

        crime = contract.crime;
    }

    // hotkeys
    bool isFocused = false;

    void Update() {
        // handle Escape Button
        if (view.show) {
            // catch
            if (Input.GetKeyDown(KeyCode.Escape)) {
                isFocused = true;
            }
            // focused
            if (isFocused && Input.GetKeyUp(KeyCode.Escape)) {
                isFocused = false;
                Close();
            }
        }
    }
}
