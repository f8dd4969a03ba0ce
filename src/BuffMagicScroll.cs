/*
 * Scroll that plays an optional effect, adds its buff to the creature, and finishes the turn half
 * a second later.
 */
using UnityEngine;

public class BuffMagicScroll : MagicScroll 
{
	private const float DELAY = 0.5f;

	public Buff buff;
	public Effect effect;

	private Turn turn;
	
	public override void Apply(Creature creature, Turn turn, int rank, bool consumable = true)
	{
		if (effect != null)
		{
			effect.Instantiate(creature.position, Quaternion.identity);
		}

		// Stored before Invoke because Finish runs later and needs it.
		this.turn = turn;
		
		creature.AddBuff(buff);
		Invoke("Finish", DELAY);

		base.Apply(creature, turn, rank, consumable);
	}

	private void Finish()
	{	
		turn.Finish();
	}
}
