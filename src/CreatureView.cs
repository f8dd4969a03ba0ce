/*
 * Visual and audio side of a creature. It plays idle, move and hit clips, loops footstep sounds
 * while moving, and turns smoothly toward a facing. It also drives the info bar with count, color,
 * buff icon and floating damage numbers. Creature calls its public methods, and Movement state
 * changes switch the animation between moving and idle. LateUpdate keeps the info bar at a fixed
 * world rotation.
 */
using System;
using UnityEngine;

public class CreatureView : AObject {

	//fields

	private const float AUDIO_HIT_DELAY = 0.1f;
	private const string IDLE = "IDEL";
	private const string MOVE = "MOVE";
	private const string HIT = "HIT";


	public AnimationClip moveAnimation;
	public AnimationClip idleAnimation;
	public AnimationClip hitAnimation;

	public float moveAnimationSpeed = 1;
	public float idleAnimationSpeed = 1;
	public float hitAnimationSpeed = 1;
	public float rotateSpeed = 90;

	public Animation creatureAnimation;
	public Movement movement;
	public AttackAnimation attackAnimation;
	public DeathAnimation deathAnimation;
	public CreatureInfoBar infoBar;
	public Color playerColor = Color.blue;
	public Color enemyColor = Color.red;
	public Renderer infoView;
	public HitInfoEffect hitInfoEffect;
	public Vector3 barRotate = new Vector3( 50, 0, 0 );

	public AudioSource audioSource;
	public AudioClip[] moveClips;
	public AudioClip[] hitClips;
	public bool oneTrackSound;

	private Interval pitch = new Interval ( 0.8f, 1.2f );
	private int clipIndex = 0;
	private Quaternion startRotation;
	private Quaternion endRotation;
	private float corpseTimer;
	private float timer;
	private float time;
	private Quaternion barRotation;

	//functions

	private void Start () {
		// The clips are registered under string keys, and every CrossFade below uses those keys.
		creatureAnimation.AddClip( moveAnimation, MOVE );
		creatureAnimation.AddClip( idleAnimation, IDLE );
		creatureAnimation.AddClip( hitAnimation, HIT );

		creatureAnimation[MOVE].wrapMode = WrapMode.Loop;

		creatureAnimation[MOVE].speed = moveAnimationSpeed;
		creatureAnimation[IDLE].speed = idleAnimationSpeed;
		creatureAnimation[HIT].speed = hitAnimationSpeed;

		movement.onStateChanged += OnMovementStateChanged;

		barRotation = Quaternion.Euler( barRotate );

		infoBar.HideBuff();
	}

	private void OnMovementStateChanged (Movement movement, Movement.State state) {
		if ( state == Movement.State.Moving ) {
			creatureAnimation.CrossFade( MOVE );

			if ( oneTrackSound ) {
				audioSource.clip = moveClips[0];
				// Stretches one clip over the whole walk. A 2-second clip on a 20-unit path at
				// speed 5, which takes 4 seconds, plays at pitch 0.5.
				audioSource.pitch = audioSource.clip.length / ( movement.pathDistance / movement.speed );
				audioSource.Play();
			}
		}
		else {
			creatureAnimation.CrossFade( IDLE );
		}
	}

	private void Update () {
		float dt = Time.deltaTime;

		// Rotation runs from the time of a SetRotation call, and normalized progress climbs toward
		// 1 as the timer falls.
		if ( timer > 0 ) {
			timer -= dt;
			rotation = Quaternion.Slerp ( startRotation, endRotation, 1 - timer / time );
		}

		if ( !oneTrackSound && movement.isMoving && !audioSource.isPlaying) {
			// Random.Range with ints excludes the max, so the step is 1 to Length-1 and, with
			// several clips, the next clip always differs. With 4 clips and index 2, a step of 3
			// gives 1.
			clipIndex = ( clipIndex + UnityEngine.Random.Range(1, moveClips.Length) ) % moveClips.Length;
			audioSource.pitch = pitch.random;
			audioSource.clip = moveClips[clipIndex];
			audioSource.Play();	
		}
	}

	private void LateUpdate () {
		// Runs after the movement and rotation of each frame, so the bar never turns with the
		// creature.
		infoBar.rotation = barRotation;
	}
		

	public void SetFaction ( string faction ) {
		// Any faction other than Player or Enemy keeps the current color.
		if ( faction.Equals( "Player" ) ) {
			infoBar.color = playerColor;
		}
		else if ( faction.Equals( "Enemy" ) ) {
			infoBar.color = enemyColor;
		}
	}

	public void SetUnitCount ( int value ) {
		infoBar.count = value;
	}

	public void SetUnitCount ( int value, int diffirence ) {
		SetUnitCount( value );

		// Spawns the floating loss text one unit above the bar.
		hitInfoEffect.Instantiate( infoBar.position + Vector3.up, infoBar.rotation, string.Format("-{0}", diffirence) );
	}

	public void Attack ( Vector3 point, int param = 0 ) {
		attackAnimation.Play ( param );
		SetRotation( Quaternion.LookRotation( point - position, Vector3.up ) );
	}

	public void Hit () {
		creatureAnimation.CrossFade( HIT );

		// The delay lets the sound line up with the hit animation. Invoke calls PlayAudioHit by
		// name.
		Invoke( "PlayAudioHit", AUDIO_HIT_DELAY );
	}

	private void PlayAudioHit () {
		audioSource.pitch = pitch.random;
		audioSource.clip = hitClips[UnityEngine.Random.Range(0, hitClips.Length) ];
		audioSource.Play();
	}

	public void Die () {
		if ( deathAnimation != null ) {
			deathAnimation.Play ();
		}

		infoView.renderer.enabled = false;
        infoBar.visibility = false;
	}

	public void SetRotation ( Quaternion value ) {
		startRotation = rotation;
		endRotation = value;

		// The turn takes time in proportion to its angle: 90 degrees at rotateSpeed 90 takes 1
		// second. A zero angle gives a timer of 0, so Update never divides by it.
		time = Quaternion.Angle( startRotation, endRotation ) / rotateSpeed;
		timer = time;
	}

	public void SetBuff( int index = -1 ) {
		if ( index >= 0 ) {
			infoBar.SetBuff( index );
		}
		else {
			infoBar.HideBuff();
		}
	}

	//editor - use [Init params] menu

	[ContextMenu ( "Init params" )]
	private void InitParams () {
		// Editor setup only, run from the component's context menu.
		audioSource = GetComponent<AudioSource>();
		audioSource.volume = 0.25f;
	}
}
