using UnityEngine;

public class UIManager : MonoBehaviour, UIEventSource {
	public static UIManager current;

	public Camera uiCamera;

	public void AddListener(UIEventListener listener) {
	}

	public void RemoveListener(UIEventListener listener) {
	}
}
