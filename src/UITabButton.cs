/*
 * Tab button that forwards show, disable and select to its view. It fires onClicked as soon as a
 * touch begins.
 */
using UnityEngine;

public class UITabButton : UIElement, UIEventListener
{
	public UIButtonView view;

	bool isSelected;
	bool isDisabled;
	
	public Vector2 size;
	
	Rect bound { get {
			var center = position;
			return new Rect(center.x-size.x/2, center.y-size.y/2, size.x, size.y);
		}
	}

	public event System.Action<UITabButton> onClicked;

	public override bool show
	{
		get {return base.show;}
		set {
			base.show = value;
			if(view != null) view.Show(value);
		}
	}

	public bool disable { get{
			return isDisabled;
		} 
		set {
			if(view != null) view.Disable(value);
			isDisabled = value;
		}
	}

	public bool selected { get {
			return isSelected;
		}
		set {
			if(view != null) view.Select(value);
			isSelected = value;
		}
	}

	void OnDrawGizmos()
	{
		if(show)
		{
			Gizmos.color = Color.blue;
			Gizmos.DrawWireCube(position, new Vector3(size.x, size.y, 0));
		}
	}
	
	void OnClicked()
	{
		if(onClicked != null) onClicked(this);
	}

	public int order { get { return depth; } }
	public bool Contains(Ray ray)
	{
		// A selected or disabled tab takes no touches, so tapping the active tab does nothing.
		return !isDisabled && !isSelected && show && bound.Contains(ray.origin);
	}

	public bool SetEvent(UITouch touch)
	{
		switch(touch.phase)
		{
		case TouchPhase.Began:
			// The click fires on touch down rather than on release, and the later phases are
			// ignored.
			if(view != null) view.Press(true);
			OnClicked();
			break;
		case TouchPhase.Canceled:
		case TouchPhase.Ended:
		case TouchPhase.Moved:
		case TouchPhase.Stationary:
			break;
		}

		return true;
	}
}
