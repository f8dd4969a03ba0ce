/*
 * One touch as UIManager hands it to a listener: its phase and the ray through the UI camera.
 */
using UnityEngine;

public class UITouch {
	public TouchPhase phase;
	public Ray ray;
}
