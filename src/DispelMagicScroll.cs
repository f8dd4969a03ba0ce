/*
 * After half a second, removes every buff with positive negativity from the creature and then
 * finishes the turn.
 */
using UnityEngine;

public class DispelMagicScroll : MagicScroll 
{
	private const float DISPEL_DELAY = 0.5f;

	public Effect effect;

	private Creature creature;
	private Turn turn;

	public override void Apply(Creature creature, Turn turn, int rank, bool consumable)
	{
		this.creature = creature;
		this.turn = turn;

		effect.Instantiate(creature.position, creature.rotation);

		Invoke("Dispel", DISPEL_DELAY);

		base.Apply(creature, turn, rank, consumable);
	}

	private void Dispel()
	{
		// The index only advances past kept buffs. The loop ends only if RemoveBuff takes the buff
		// out of creature.buffs.
		for (int index = 0; index < creature.buffs.Count; )
		{
			Buff buff = creature.buffs[index];

			if (buff.negativity > 0)
			{
				buff.RemoveBuff(creature);
			}
			else
			{
				index++;
			}
		}

		turn.Finish();
	}
}
