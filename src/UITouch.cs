using UnityEngine;

public class UITouch {
	public TouchPhase phase;
	public Ray ray;
}
