using UnityEngine;

public class UIButton : UIElement, UIEventListener {
	public UIButtonView view;
	public Vector2 size;

	public event System.Action<UIButton> onClicked;
	public event System.Action<UIButton> onFocused;

	public bool disable { get; set; }

	public int order { get { return depth; } }

	public bool Contains(Ray ray) {
		return false;
	}

	public bool SetEvent(UITouch touch) {
		return false;
	}
}
