/*
 * Button that takes touches inside its size-sized rectangle: pressed and focused on touch down,
 * released at the end, clicked when the touch ends inside. show and disable are forwarded to the
 * view; a hidden or disabled button takes no touches.
 */
using UnityEngine;

public class UIButton : UIElement, UIEventListener {
	public UIButtonView view;
	public Vector2 size;

	bool isDisabled;

	public event System.Action<UIButton> onClicked;
	public event System.Action<UIButton> onFocused;

	Rect bound {
		get {
			var center = position;
			return new Rect(center.x - size.x / 2, center.y - size.y / 2, size.x, size.y);
		}
	}

	public override bool show {
		get { return base.show; }
		set {
			base.show = value;
			if (view != null) view.Show(value);
		}
	}

	public bool disable {
		get { return isDisabled; }
		set {
			isDisabled = value;
			if (view != null) view.Disable(value);
		}
	}

	public int order { get { return depth; } }

	public bool Contains(Ray ray) {
		return !isDisabled && show && bound.Contains(ray.origin);
	}

	public bool SetEvent(UITouch touch) {
		switch (touch.phase) {
		case TouchPhase.Began:
			if (view != null) view.Press(true);
			if (onFocused != null) onFocused(this);
			break;
		case TouchPhase.Ended:
			if (view != null) view.Press(false);
			if (Contains(touch.ray) && onClicked != null) onClicked(this);
			break;
		case TouchPhase.Canceled:
			if (view != null) view.Press(false);
			break;
		}
		return true;
	}
}
