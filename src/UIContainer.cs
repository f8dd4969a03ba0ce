/*
 * UI element that holds others: showing or hiding it passes the flag to the nearest UI elements
 * below it, each through its own show.
 */
using UnityEngine;

public class UIContainer : UIElement {
	public override bool show {
		get { return base.show; }
		set {
			base.show = value;
			foreach (Transform child in uiTransform) {
				ShowElements(child, value);
			}
		}
	}

	// Sets show on the elements of this object, or, when it holds none, on those below it.
	protected static void ShowElements(Transform target, bool value) {
		UIElement[] elements = target.GetComponents<UIElement>();
		foreach (UIElement element in elements) {
			element.show = value;
		}
		if (elements.Length == 0) {
			foreach (Transform child in target) {
				ShowElements(child, value);
			}
		}
	}
}
