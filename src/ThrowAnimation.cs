/*
 * Hides a thrown item during the attack. Play starts a countdown of hideDelay, after which
 * FixedUpdate turns the item renderer off for showDelay seconds and then back on.
 */
using UnityEngine;

public class ThrowAnimation : AttackAnimation {

	public Stage stage;

	public Renderer itemRenderer;
	public float hideDelay;
	public float showDelay;

	private float timer;


	void Start() {
		this.creatureAnimation.AddClip(this.attackAnimation, ATTACK);
		this.creatureAnimation[ATTACK].speed = attackAnimationSpeed;
		this.itemRenderer.enabled = true;
	}

	void FixedUpdate() {
		switch (this.stage) {
			case Stage.Hide:
				// Example: hideDelay 0.3 and showDelay 1 keep the item hidden from about 0.3 to
				// 1.3 seconds after Play.
				if ((timer -= Time.deltaTime) < 0) {
					itemRenderer.enabled = false;
					timer = showDelay;
					stage = Stage.Show;
				}
				break;
			case Stage.Show:
				if ((timer -= Time.deltaTime) < 0) {
					itemRenderer.enabled = true;
					stage = Stage.None;
				}
				break;
		}
	}


	public override void Play( int param ) {
		timer = hideDelay;
		stage = Stage.Hide;
		this.creatureAnimation.Play(ATTACK);
		Invoke("PlayAudio", audioDelay);
	}


	public enum Stage {
		None,
		Hide,
		Show,
	}
}
