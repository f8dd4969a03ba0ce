/*
 * Keeps a creature stack's defence. Hit applies reduced damage to the pooled health and stores the
 * survivor count, which FixedUpdate reports through onDefenceCompleted after delay seconds.
 * StartTurn resets per-turn fatigue and defence.
 */
using System;
using UnityEngine;

public class DefenceLogic : MonoBehaviour {
	// fields
	private const float ARMOR_RATIO = 0.05f;
	private const int DEFENCE_BONUS = 2;

	public float hitPoints;
	public int armor;
	public int stamina;
	public float magicResist;
	public float physicResist;
	public float rangeResist;
	public float delay;

	public float injury;

	public bool defence;

	public bool regenerate;
	public UnitAnimation regenerateEffect;

	private float timer;
	private int result;

	public int fatigue;

	// properties
	public bool tired {
		get { return fatigue < stamina; }
	}

	public float health {
		get { return hitPoints - injury; }
	}

	// events
	public event Action<DefenceLogic, int> onDefenceCompleted;

	// methods
	void FixedUpdate() {
		if (timer > 0) {
			timer -= Time.deltaTime;
			if (timer <= 0)
				Complete(result);
		}
	}

	public virtual void Init(int armor, int count) {
		this.armor += armor;
	}

	public virtual void StartTurn(Creature creature) {
		this.fatigue = 0;
		this.defence = false;
		if (this.regenerate) {
			this.injury = 0;
			if (this.regenerateEffect != null)
				this.regenerateEffect.Play();
		}
	}

	public virtual bool Hit(Strike strike, int creatureCount) {
		var health = this.hitPoints * creatureCount - this.injury;
		health -= GetDamage(strike);
		// Example: hitPoints 10, 3 creatures and injury 4 give 26. Taking 7 damage leaves 19, so i
		// becomes 1, then the remainder 9 bumps i to 2 and injury becomes 1.
		if (health > 0) {
			var i = (int) (health / this.hitPoints);
			this.injury = health - i * this.hitPoints;
			if (this.injury > 0) {
				i++;
				this.injury = this.hitPoints - this.injury;
			}
			result = i;
		} else
			result = 0;
		// Clamping to Epsilon means a zero delay still reports completion on the next FixedUpdate.
		timer = Mathf.Max(delay, float.Epsilon);
		return result > 0;
	}

	public bool IsCounterAttackAvailable(Strike strike) {
		if (!strike.counterAttack && !strike.hidden && strike.attackType == AttackType.Melee && this.fatigue < this.stamina) {
			this.fatigue++;
			return true;
		}
		return false;
	}

	public virtual void Defence() {
		this.defence = true;
	}

	public void Complete( int result ) {
		if (onDefenceCompleted != null)
			onDefenceCompleted.Invoke(this, result);
	}

	public int Heal(float value) {
		var part = value - this.injury;
		this.injury = Mathf.Max(0, this.injury - value);
		// Returns how many whole creatures the surplus over injury could restore. For example,
		// injury 3, value 25 and hitPoints 10 give 2.
		return (int) (part / this.hitPoints);
	}

	public float GetDamage(Strike strike) {
		var damage = strike.damage - strike.damage * (strike.damageType == DamageType.Physical ? this.physicResist : this.magicResist);
		if (strike.attackType == AttackType.Range)
			damage -= damage * this.rangeResist;
		// Each armor point cuts 5%, and defending adds two points. For example, 100 physical
		// damage with physicResist 0.2 and armor 4 while defending gives 80 less 30%, which is 56.
		damage -= damage * ARMOR_RATIO * (this.armor + (this.defence ? DEFENCE_BONUS : 0));
		return damage;
	}
}
