using System;

/// <summary>
/// Value type that carries one hit, with its attack and damage types, amount, and the hidden and
/// counter-attack flags, from an attack to the target's defence.
/// </summary>
public struct Strike {

	/// <summary>
	/// Short form for non-hidden, non-counter ranged damage.
	/// </summary>
	public Strike( DamageType damageType, float damage ) : this (AttackType.Range, damageType, damage, false, false) { }
	public Strike( AttackType attackType, DamageType damageType, float damage, bool hidden, bool counterAttack = false ) {
		this.attackType = attackType;
		this.damageType = damageType;
		this.damage = damage;
		this.hidden = hidden;
		this.counterAttack = counterAttack;
	}

	public AttackType attackType;
	public DamageType damageType;
	public float damage;
	public bool hidden;
	public bool counterAttack;

}
