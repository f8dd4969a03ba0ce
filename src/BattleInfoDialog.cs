using UnityEngine;

public class BattleInfoDialog : Dialog {
	public void Show(string text) {
	}
}
