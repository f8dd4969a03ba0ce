using UnityEngine;

public class CapitalDialog : Dialog {
	public void Show(Capital capital) {
	}
}
