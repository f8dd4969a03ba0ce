/*
 * Offers to attack a castle or crypt: its name and army as InfoDialog shows an army. Attack raises
 * onApplied and leaves the dialog open (the battle follows); cancel or Escape closes it. A castle
 * can't be attacked without the siege weapon: Attack is disabled and the reason shown.
 */
using UnityEngine;

public class AttackDialog : Dialog {
	private const string CASTLE_FORMAT = "Castle {0}";
	private const string CRYPT_FORMAT = "Crypt of {0}";
	private const string SIEGE_REQUIRED = "Required for castle siege.";

	public UIButton attackButton;
	public UIButton cancelButton;

	public UIText nameLabel;
	public UIText infoLabel;

	public CreatureInfo[] creatureInfos;

	public event System.Action<AttackDialog> onApplied;

	void Start() {
		attackButton.onClicked += (arg0) => {
			if (onApplied != null) {
				onApplied(this);
			}
		};

		cancelButton.onClicked += (arg0) => {
			Close();
		};
	}

	public void Show(Castle castle, bool siegeWeapon) {
		attackButton.disable = !siegeWeapon;
		infoLabel.text = siegeWeapon ? string.Empty : SIEGE_REQUIRED;

		Show(string.Format(CASTLE_FORMAT, castle.name), castle.army);
	}

	public void Show(Crypt crypt) {
		attackButton.disable = false;
		infoLabel.text = string.Empty;

		Show(string.Format(CRYPT_FORMAT, crypt.name), crypt.army);
	}

	private void Show(string title, Army army) {
		nameLabel.text = title;

		for (int i = 0; i < creatureInfos.Length; i++) {
			Army.Troop troop = army.troops[i];
			Creature creature = troop.count > 0 ? CreatureResource.GetCreatureByIndex(troop.type) : null;
			if (creature != null) {
				creatureInfos[i].SetCreature(creature.name, troop.size, creature.icon);
			} else {
				creatureInfos[i].SetCreature(null);
			}
		}

		Show();
	}
}
