/*
 * Shows an arrow during the bow attack. Play starts a countdown of showDelay, after which
 * FixedUpdate turns the arrow renderer on for hideDelay seconds and then off again.
 */
using UnityEngine;

public class BowAttackAnimation : AttackAnimation {

	public Stage stage;

	public Renderer arrowRenderer;

	public float showDelay;

	public float hideDelay;

	private float timer;


	void Start() {
		this.creatureAnimation.AddClip(this.attackAnimation, ATTACK);
		this.creatureAnimation[ATTACK].speed = attackAnimationSpeed;
		this.arrowRenderer.enabled = false;
	}

	void FixedUpdate() {
		switch (this.stage) {
			case Stage.Show :
				// Example: showDelay 0.2 and hideDelay 0.5 keep the arrow visible from about 0.2
				// to 0.7 seconds after Play.
				if ((timer -= Time.deltaTime) < 0) {
					timer = hideDelay;
					arrowRenderer.enabled = true;
					stage = Stage.Hide;
				}
				break;
			case Stage.Hide:
				if ((timer -= Time.deltaTime) < 0) {
					arrowRenderer.enabled = false;
					stage = Stage.None;
				}
				break;
		}
	}


	public override void Play( int param ) {
		timer = showDelay;
		stage = Stage.Show;
		this.creatureAnimation.Play(ATTACK);
		Invoke("PlayAudio", audioDelay);
	}


	public enum Stage {
		None,
		Show,
		Hide,
	}
}
