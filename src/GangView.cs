/*
 * Animates a world-map gang. It plays move or idle clips as its Movement starts and stops, eases
 * rotations over time, plays move sounds while moving, and snaps to face the target when
 * attacking.
 */
using UnityEngine;

public class GangView : AObject {

  public AnimationClip moveAnimation;
  public AnimationClip idleAnimation;
  public AnimationClip attackAnimation;

  public Animation gangAnimation;
  public Movement movement;

  public AudioSource audioSource;
  public AudioClip[] moveClips;

  public float moveAnimationSpeed = 1f;
  public float idleAnimationSpeed = 1f;
  public float attackAnimationSpeed = 1f;

  public float rotateSpeed = 90f;

  private const string IDLE = "IDEL";
  private const string MOVE = "MOVE";
  private const string ATTACK = "ATTACK";

  private int clipIndex;

  protected Quaternion startRotation;
  protected Quaternion endRotation;

  protected float timer;
  protected float time;

  /// <summary>
  /// Clips are registered under fixed names, so the CrossFade calls below depend on these keys;
  /// only the move clip loops.
  /// </summary>
  private void Start() {
    gangAnimation.AddClip(moveAnimation, MOVE);
    gangAnimation.AddClip(idleAnimation, IDLE);
    gangAnimation.AddClip(attackAnimation, ATTACK);

    gangAnimation[MOVE].wrapMode = WrapMode.Loop;
    gangAnimation[MOVE].speed = moveAnimationSpeed;

    gangAnimation[IDLE].speed = idleAnimationSpeed;

    gangAnimation[ATTACK].speed = attackAnimationSpeed;

    movement.onStateChanged += OnMovementStateChanged;
  }

  private void OnMovementStateChanged(Movement movement, Movement.State state) {
    if(state == Movement.State.Moving) {
      gangAnimation.CrossFade(MOVE);
    } else {
      gangAnimation.CrossFade(IDLE);
    }
  }

  private void Update() {
    if (timer > 0) {
      timer -= Time.deltaTime;
      // The blend factor grows from 0 to 1 as timer counts down to zero.
      rotation = Quaternion.Slerp(startRotation, endRotation, 1f - timer / time);
    }

    if (movement.isMoving) {
      if (!audioSource.isPlaying) {
        // Advances the clip index by a random step of 1 to Length - 2 so that the next footstep
        // clip differs from the last one. For example, with 4 clips the step is 1 or 2.
        clipIndex = (clipIndex + Random.Range(1, moveClips.Length - 1)) % moveClips.Length;
        audioSource.clip = moveClips[clipIndex];
        audioSource.Play();
      }
    }

  }

  public virtual void Attack(Vector3 point) {
    gangAnimation.CrossFade(ATTACK);
    rotation = Quaternion.LookRotation(point - position, Vector3.up);
  }

  public virtual void SetRotation(Quaternion value, bool animate = true) {
    if (value != rotation) {
      if (animate) {
        startRotation = rotation;
        endRotation = value;
        // The duration grows with the angle: 90 degrees at a rotateSpeed of 90 takes 1 second. An
        // unchanged rotation starts no easing.
        time = Quaternion.Angle(startRotation, endRotation) / rotateSpeed;
        timer = time;
      } else {
        rotation = value;
      }
    }
  }
}
