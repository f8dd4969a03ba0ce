/*
 * The world's listener: it comes last among UIManager's listeners and takes every touch that no UI
 * element took. The touch's screen point is cast through the game camera onto the ground (y = 0):
 * onGameObjectTouch on touch down, onGameObjectMove while dragging, and at the end
 * onGameObjectTap (released where it began; a second tap soon after is also a double tap) or
 * onGameObjectSwipe. The stand-in has no physics, so the GameObject under the touch is null.
 */
using UnityEngine;

public class UIGameObjectController : MonoBehaviour, UIEventListener {
	const float TAP_RADIUS = 16f;
	const float DOUBLE_TAP_TIME = 0.3f;

	public event System.Action<GameObject, Vector3> onGameObjectTouch;
	public event System.Action<GameObject, Vector3> onGameObjectMove;
	public event System.Action<GameObject, Vector3> onGameObjectTap;
	public event System.Action<GameObject, GameObject, Vector3> onGameObjectSwipe;
	public event System.Action<GameObject, Vector3> onGameObjectDoubleTap;

	GameObject touchedObject;
	Vector3 touchPoint;
	float tapTime = float.MinValue;

	public int order { get { return int.MaxValue; } }

	public bool Contains(Ray ray) {
		return true;
	}

	public bool SetEvent(UITouch touch) {
		Vector3 screenPoint = UIManager.current.uiCamera.WorldToScreenPoint(touch.ray.origin);
		screenPoint.z = 0;
		Ray ray = Camera.main.ScreenPointToRay(screenPoint);
		Vector3 point = ray.GetPoint(-ray.origin.y / ray.direction.y);
		GameObject target = null;

		switch (touch.phase) {
		case TouchPhase.Began:
			touchedObject = target;
			touchPoint = screenPoint;
			if (onGameObjectTouch != null) onGameObjectTouch(target, point);
			break;
		case TouchPhase.Moved:
		case TouchPhase.Stationary:
			if (onGameObjectMove != null) onGameObjectMove(target, point);
			break;
		case TouchPhase.Ended:
			if (Vector3.Distance(screenPoint, touchPoint) < TAP_RADIUS) {
				if (onGameObjectTap != null) onGameObjectTap(target, point);
				if (Time.time - tapTime < DOUBLE_TAP_TIME && onGameObjectDoubleTap != null) onGameObjectDoubleTap(target, point);
				tapTime = Time.time;
			} else if (onGameObjectSwipe != null) {
				onGameObjectSwipe(touchedObject, target, point);
			}
			break;
		}
		return true;
	}
}
