/*
 * Turns the mouse and the touches into UITouch events through the UI camera. A new touch is offered
 * to the listeners in UIOrderComparer order (the lowest order first, so it is the topmost) until
 * one contains its ray and takes it; that listener then gets the touch's later phases. The
 * listeners are the enabled UIEventListener components of active objects plus those added.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class UIManager : MonoBehaviour, UIEventSource {
	const int MOUSE = -1;

	public static UIManager current;

	public Camera uiCamera;

	readonly List<UIEventListener> listeners = new List<UIEventListener>();
	readonly Dictionary<int, UIEventListener> owners = new Dictionary<int, UIEventListener>();
	Vector3 mousePosition;

	void Awake() {
		current = this;
	}

	public void AddListener(UIEventListener listener) {
		if (!listeners.Contains(listener)) listeners.Add(listener);
	}

	public void RemoveListener(UIEventListener listener) {
		listeners.Remove(listener);
	}

	void Update() {
		if (Input.GetMouseButtonDown(0)) {
			Dispatch(MOUSE, TouchPhase.Began, Input.mousePosition);
		} else if (Input.GetMouseButton(0)) {
			Dispatch(MOUSE, Input.mousePosition != mousePosition ? TouchPhase.Moved : TouchPhase.Stationary, Input.mousePosition);
		} else if (Input.GetMouseButtonUp(0)) {
			Dispatch(MOUSE, TouchPhase.Ended, Input.mousePosition);
		}
		mousePosition = Input.mousePosition;

		foreach (Touch touch in Input.touches) {
			Dispatch(touch.fingerId, touch.phase, touch.position);
		}
	}

	void Dispatch(int id, TouchPhase phase, Vector3 screenPoint) {
		var touch = new UITouch { phase = phase, ray = uiCamera.ScreenPointToRay(screenPoint) };
		UIEventListener owner;
		if (phase == TouchPhase.Began) {
			owners.Remove(id);
			foreach (UIEventListener listener in Gather()) {
				if (listener.Contains(touch.ray) && listener.SetEvent(touch)) {
					owners[id] = listener;
					break;
				}
			}
		} else if (owners.TryGetValue(id, out owner)) {
			if (phase == TouchPhase.Ended || phase == TouchPhase.Canceled) owners.Remove(id);
			owner.SetEvent(touch);
		}
	}

	List<UIEventListener> Gather() {
		var found = FindObjectsOfType(typeof(MonoBehaviour)).OfType<UIEventListener>()
			.Where(listener => ((MonoBehaviour)listener).enabled);
		return found.Union(listeners).OrderBy(listener => listener, new UIOrderComparer()).ToList();
	}
}
