/*
 * A troop's slot in the army bars: the creature's icon, name and count. An empty slot shows
 * nothing and can't be dragged; a filled one is modifiable, so UISortBar can reorder it.
 */
using UnityEngine;

public class CreatureInfo : UIInteractiveSlot {
	public UIView iconView;
	public UIText nameLabel;
	public UIText countLabel;

	public void SetCreature(string name, int count, Texture icon) {
		iconView.texture = icon;
		nameLabel.text = name;
		countLabel.text = count.ToString();
		modifiable = true;
	}

	public void SetCreature(Creature creature) {
		if (creature != null) {
			SetCreature(creature.name, creature.count, creature.icon);
		} else {
			iconView.texture = null;
			nameLabel.text = string.Empty;
			countLabel.text = string.Empty;
			modifiable = false;
		}
	}
}
