using UnityEngine;

public class AttackDialog : Dialog {
	public event System.Action<AttackDialog> onApplied;

	public void Show(Castle castle, bool siegeWeapon) {
	}

	public void Show(Crypt crypt) {
	}
}
