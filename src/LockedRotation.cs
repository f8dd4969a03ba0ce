/*
 * Forces each listed transform to a fixed world rotation after movement and animation have run for
 * the frame. The rotation is skipped while that element's renderer is off screen.
 */
using System;
using UnityEngine;

public class LockedRotation : MonoBehaviour {

  public Element[] elements;

  [Serializable]
  public class Element {
    public Renderer renderer;
    public Transform transform;
    public Vector3 angle;

    private Quaternion rotation;

    /// <summary>
    /// Init must run before Update, because it turns the configured Euler angle into the stored
    /// rotation.
    /// </summary>
    public void Init() {
      rotation = Quaternion.Euler(angle);
    }

    public void Update() {
      if(renderer.isVisible) {
        transform.rotation = rotation;
      }
    }
  }

  private void Start() {
    for (int i = 0; i < elements.Length; i++) {
      elements[i].Init();
    }
  }

  private void LateUpdate() {
    for (int i = 0; i < elements.Length; i++) {
      elements[i].Update();
    }
  }
}
