/*
 * Heal scroll: it plays an effect, then after half a second heals by heal plus rank times
 * healPerRank and finishes the turn.
 */
using UnityEngine;

public class HealMagicScroll : MagicScroll
{
	private const float HEAL_DELAY = 0.5f;

	public float heal;
	public float healPerRank;

	public Effect effect;

	private Creature creature;
	private Turn turn;
	
	private int rank;

	public override void Apply(Creature creature, Turn turn, int rank, bool consumable = true)
	{
		this.creature = creature;
		this.turn = turn;
		this.rank = rank;

		effect.Instantiate(creature.position, creature.rotation);

		Invoke("Heal", HEAL_DELAY);
		
		base.Apply(creature, turn, rank, consumable);
	}

	private void Heal()
	{
		// Example: heal 20, healPerRank 10 and rank 3 restore 50.
		creature.Heal(heal + rank * healPerRank);

		turn.Finish();
	}
}
