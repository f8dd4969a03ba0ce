/*
 * Bobs the arrow along local Y between minHeight and maxHeight, one full cycle every 2 / speed
 * seconds.
 */
using UnityEngine;

public class Pointer : Effect
{
  public Transform arrow;
  public float minHeight;
  public float maxHeight;
  public float speed;
  private Vector3 velocity;

  private void Update()
  {
    this.arrow.localPosition = Vector3.Lerp(Vector3.up * this.minHeight, Vector3.up * this.maxHeight, Mathf.PingPong(Time.time * this.speed, 1f));
  }
}
