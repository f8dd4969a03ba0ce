/*
 * Registers the attack clip on a legacy Animation at start. Each Play then cross-fades into it
 * and, after audioDelay seconds, plays the attack sound at a pitch taken from the pitch Interval
 * built from 0.8 and 1.2.
 */
using UnityEngine;

public class AttackAnimation : UnitAnimation {

	protected const string ATTACK = "ATTACK";

	public AnimationClip attackAnimation;
	public Animation creatureAnimation;
	public float attackAnimationSpeed = 1;
	public AudioSource audioSource;
	public AudioClip attackClip;
	public float audioDelay;

	Interval pitch = new Interval(0.8f, 1.2f);


	void Start() {
		this.creatureAnimation.AddClip(this.attackAnimation, ATTACK);
		this.creatureAnimation[ATTACK].speed = attackAnimationSpeed;
	}
	

	public virtual void Play(int param = 0) {
		this.creatureAnimation.CrossFade(ATTACK);
		// Invoke finds PlayAudio by its name, so renaming that method silently stops the sound.
		Invoke("PlayAudio", audioDelay);
	}

	protected void PlayAudio() {
		this.audioSource.pitch = this.pitch.random;
		this.audioSource.clip = attackClip;
		this.audioSource.Play();
	}


	#region Init
	[ContextMenu("Init params")]
	protected void InitParams() {
		this.audioSource = GetComponent<AudioSource>();
	}
	#endregion
}
