/*
 * Gang view for pirate ships. It keeps the rotation easing, but replaces the movement animation
 * and sound with a vertical bobbing of the model, and its attack only turns the ship toward the
 * target.
 */
using UnityEngine;

public class PirateView : GangView {

  public Transform model;
  public float waveHeight;
  public float floatSpeed;
    
  private Vector3 defaultPosition;

  private void Start() {
    defaultPosition = model.localPosition;
  }

  private void Update() {

    if (timer > 0) {
      timer -= Time.deltaTime;
      rotation = Quaternion.Slerp(startRotation, endRotation, 1f - timer / time);
    }

  }

  private void FixedUpdate() {

    // Offsets the model from its rest position by waveHeight * sin(time * floatSpeed), so it bobs
    // within plus or minus waveHeight.
    model.localPosition = defaultPosition +  Vector3.up * waveHeight * Mathf.Sin(Time.time * floatSpeed);

  }

  public override void Attack(Vector3 point) {
    rotation = Quaternion.LookRotation(point - position, Vector3.up);
  }

}
