/*
 * Plays the attack like its base class, and effectDelay seconds after Play it spawns the effect
 * from FixedUpdate at effectLocation's position and rotation.
 */
using UnityEngine;

public class EffectAttackAnimation : AttackAnimation {

	public Effect effect;
	public float effectDelay = 0.5f;
	public Transform effectLocation;

	private float timer;

	void FixedUpdate() {
		if (timer > 0) {
			timer -= Time.deltaTime;
			if (timer <= 0)
				this.effect.Instantiate(this.effectLocation.position, this.effectLocation.rotation);
		}
	}

	public override void Play( int param = 0) {
		this.creatureAnimation.CrossFade(ATTACK);
		timer = this.effectDelay;
		Invoke("PlayAudio", audioDelay);
	}
}
