using UnityEngine;

public class CreatureInfo : UIInteractiveSlot {
	public void SetCreature(string name, int count, Texture icon) {
	}

	public void SetCreature(Creature creature) {
	}
}
