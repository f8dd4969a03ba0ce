using UnityEngine;

public class UIStatesController : UIController {
	public void Show(string name) {
	}
}
