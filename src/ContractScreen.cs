/*
 * Lets the player page through unfinished contracts, ordered by Contract.RewardComparer, and
 * accept one by storing its name in player.contract. The list is built on first use and then kept
 * for the screen's lifetime, so a contract that finishes later stays in it until the screen is
 * recreated. Show picks the player's current contract, or else the first one, and hands it to
 * SetContract. SetContract fills the labels and sets the back, next and accept buttons and the two
 * indicators. The player found in Start is read by Show, SetContract and the accept handler.
 */
using UnityEngine;
using System.Collections.Generic;

public class ContractScreen: ScreenController
{
    /// <summary>
    /// States for the type indicator: the empty layout when there is no contract, the contract
    /// layout otherwise.
    /// </summary>
    private const int EMPTY_LAYER = 0;
    private const int CONTRACT_LAYER = 1;

    public UIButton acceptButton;
    public UIButton nextButton;
    public UIButton backButton;

    public UIIndicator type;

    public UIIndicator info;

    public UIText personLabel;
    public UIText locationLabel;
    public UIText rewardLabel;
    public UIText crimeLabel;

    public string person { set { personLabel.text = value; } }
    public string location { set { locationLabel.text = value; } }
    public int reward { set { rewardLabel.text = value.ToString(); } }
    public string crime { set { crimeLabel.text = value; } }

    /// <summary>
    /// Cache behind the contracts property; it stays null until first read and is never rebuilt
    /// afterwards.
    /// </summary>
    private List<Contract> contractsReference = null;
    private List<Contract> contracts
    {
        get
        {
            if (contractsReference == null)
            {
                contractsReference = new List<Contract>();
                Contract[] found = Contract.FindAll();

                for (int i = 0; i < found.Length; i++)
                {
                    if (!found[i].finished)
                    {
                        contractsReference.Add(found[i]);
                    }
                }

                contractsReference.Sort(new Contract.RewardComparer());
            }

            return contractsReference;
        }
    }

    private Contract selectedContract = null;
    private Player player;

    private void Start()
    {
        player = Player.Find();

        acceptButton.onClicked += (button) =>
        {
            player.contract = selectedContract.name;
            // After accepting, the button stays disabled and info switches to state 1, the same
            // state SetContract shows for the player's current contract.
            acceptButton.disable = true;

            info.SetState(player.contract == selectedContract.name ? 1 : 0);
        };

        nextButton.onClicked += (button) =>
        {
            // IndexOf gives -1 when the selection is not in the list, so next becomes 0 and the
            // first contract is shown; back would become -2 and do nothing.
            int next = contracts.IndexOf(selectedContract) + 1;
            
            if(next >= 0 && next < contracts.Count)
            {
                SetContract(contracts[next]);
            }  
        };

        backButton.onClicked += (button) =>
        {
            int back = contracts.IndexOf(selectedContract) - 1;
            if (back >= 0 && back < contracts.Count)
            {
                SetContract(contracts[back]);
            }  
        };
    }

    public override void Show()
    {
        // A contract is chosen only while nothing is selected, so later openings keep whichever
        // contract was browsed last.
        if (selectedContract == null && contracts.Count > 0)
        {
            selectedContract = contracts[0];

            for(int i = 0; i < contracts.Count; i++)
            {
                if (player.contract == contracts[i].name)
                {
                    selectedContract = contracts[i];
                    break;
                }
            }
        }

        SetContract(selectedContract);
        base.Show();
    }

    public void SetContract(Contract contract)
    {
        selectedContract = contract;

        if (contract != null)
        {
            // Back is disabled on the first entry and next on the last; with a single contract
            // both stay disabled.
            backButton.disable = contracts.Count < 2 || contracts.IndexOf(contract) == 0;
            nextButton.disable = contracts.Count < 2 || contracts.IndexOf(contract) == contracts.Count - 1;
            type.SetState(CONTRACT_LAYER);

            person = contract.person;
            location = contract.location;
            reward = contract.reward;
            crime = contract.crime;
            
            // Accept is disabled for the contract the player already holds, and info state 1 marks
            // that contract as accepted.
            acceptButton.disable = player.contract == contract.name;

            info.SetState(player.contract == contract.name ? 1 : 0);
        }
        else
        {
            // Reached when the list is empty: the empty layout shows and all three buttons are
            // disabled.
            type.SetState(EMPTY_LAYER);

            backButton.disable = true;
            nextButton.disable = true;
            acceptButton.disable = true;
        }
    }
}
