/*
 * Base of the game's scene objects: a cached transform and shortcuts to its position, rotation,
 * scale and parent. show activates or deactivates the GameObject; UI elements override it.
 */
using UnityEngine;

public class AObject : MonoBehaviour {
	private Transform transformReference;

	public Transform goTransform {
		get {
			if (transformReference == null) {
				transformReference = transform;
			}
			return transformReference;
		}
	}

	public Vector3 position {
		get { return goTransform.position; }
		set { goTransform.position = value; }
	}

	public Vector3 localPosition {
		get { return goTransform.localPosition; }
		set { goTransform.localPosition = value; }
	}

	public Quaternion rotation {
		get { return goTransform.rotation; }
		set { goTransform.rotation = value; }
	}

	public Vector3 forward {
		get { return goTransform.forward; }
		set { goTransform.forward = value; }
	}

	public Vector3 localScale {
		get { return goTransform.localScale; }
		set { goTransform.localScale = value; }
	}

	public Transform parent {
		get { return goTransform.parent; }
		set { goTransform.parent = value; }
	}

	public virtual bool show {
		get { return gameObject.activeSelf; }
		set { gameObject.SetActive(value); }
	}
}
