/*
 * Damage scroll: it plays the effect and starts the turn with the target, then a quarter second
 * later strikes for damage plus rank times damagePerRank.
 */
using UnityEngine;

public class DamageMagicScroll : MagicScroll
{
	private const float HIT_DELAY = 0.25f;

	public DamageType damageType;
	public float damage;
	public float damagePerRank;

	public Effect effect;

	private Creature creature;
	private int rank;


	public override void Apply(Creature creature, Turn turn, int rank, bool consumable = true)
	{
		this.creature = creature;
		this.rank = rank;
		
		effect.Instantiate(creature.position, Quaternion.identity);
		turn.Init(creature);

		Invoke("Hit", HIT_DELAY);
		base.Apply(creature, turn, rank, consumable);
	}
	
	private void Hit()
	{
		// Example: damage 10, damagePerRank 5 and rank 2 give a 20-point strike.
		creature.Hit(new Strike(damageType, damage + rank * damagePerRank), null);
	}
}
