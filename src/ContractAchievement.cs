using UnityEngine;

/// <summary>
/// After each completed contract it checks every contract and completes only when all are done;
/// with no contracts the check passes at once.
/// </summary>
public class ContractAchievement : Achievement {
	
	void Start () {
		if(!completed)
			PlayerController.onContractCompleted += OnContractCompleted;
	}
	
	private void OnContractCompleted(PlayerController playerController){
		Contract[] contracts = Contract.FindAll ();
		for (int i=0; i<contracts.Length; ++i) {
			if(!contracts[i].completed){
				return;
			}
		}
		
		PlayerController.onContractCompleted -= OnContractCompleted;
		
		UpdateProgress (1);
		ShowBanner (title);
	}
}
