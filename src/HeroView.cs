/*
 * Animates and plays sound for the hero. Start registers the move, idle and attack clips under
 * fixed names with their speeds. It also subscribes to Movement state changes, cross-fading to
 * move while moving and to idle in any other state. Update plays audio clips one after another
 * while the hero moves.
 */
using UnityEngine;

public class HeroView : AObject {
	public AnimationClip moveAnimation;
	public AnimationClip idleAnimation;
	public AnimationClip attackAnimation;
	public Animation heroAnimation;

	private const string IDLE = "IDEL";
	private const string MOVE = "MOVE";
	private const string ATTACK = "ATTACK";

	public float moveAnimationSpeed = 1f;
	public float idleAnimationSpeed = 1f;
	public float attackAnimationSpeed = 1f;

	public Movement movement;
	public Renderer[] renderers;

	public AudioSource audioSource;
	public AudioClip[] audioClips;

	private int audioClipIndex;

	private void Start(){
		heroAnimation.AddClip(moveAnimation, MOVE);
		heroAnimation.AddClip(idleAnimation, IDLE);
		heroAnimation.AddClip(attackAnimation, ATTACK);

		// Move loops and attack plays once; idle keeps the clip's own wrap mode.
		heroAnimation[MOVE].wrapMode = WrapMode.Loop;
		heroAnimation[MOVE].speed = moveAnimationSpeed;

		heroAnimation[IDLE].speed = idleAnimationSpeed;

		heroAnimation[ATTACK].wrapMode = WrapMode.Once;
		heroAnimation[ATTACK].speed = attackAnimationSpeed;

		movement.onStateChanged += OnMovementStateChanged;
	}

	private void Update(){
		if(movement.isMoving && !audioSource.isPlaying){
			// The index grows on each new clip and wraps by modulo, cycling through audioClips in
			// order. With 3 clips, indices 0, 1, 2, 3 pick clips 0, 1, 2, 0.
			audioSource.clip = audioClips[audioClipIndex++ % audioClips.Length];
			audioSource.Play();
		}
	}
		
	private void OnMovementStateChanged (Movement movement, Movement.State state)
	{
		if(state == Movement.State.Moving){
			heroAnimation.CrossFade(MOVE);
		}else{
			heroAnimation.CrossFade(IDLE);
		}
	}

	public void Attack(Vector3 point){
		heroAnimation.CrossFade(ATTACK);
		rotation = Quaternion.LookRotation(point - position, Vector3.up);
	}

	public void SetVisible(bool value){
		for(int i = 0; i < renderers.Length; i++){
			renderers[i].enabled = value;
		}
	}
}
