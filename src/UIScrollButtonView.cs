/*
 * Scroll-list button. When disabled, its title, count, icon and background are all replaced by the
 * single disableVicew view, and pressing scales the element by pressedScale.
 */
using UnityEngine;

public class UIScrollButtonView : UIButtonView 
{
	public UIText titleLabel;
	public UIText countLabel;
	public UIView iconView;
	public UIView backgroundView;
	public UIView disableVicew;

	public float pressedScale;

	public UIElement element;

	bool isDisable;
	bool isVisible;

	public string title { set { titleLabel.text = value; } }
	public int count { set { countLabel.text = value.ToString(); } }
	public Texture icon { set { iconView.texture = value; } } 

	public override void Show (bool value)
	{
		isVisible = value;
			
		// Visibility and the disabled flag are combined, so Show and Disable give the same result
		// in either order.
		titleLabel.show = isVisible && !isDisable;
		countLabel.show = isVisible && !isDisable;
		iconView.show = isVisible && !isDisable;
		backgroundView.show = isVisible && !isDisable;

		disableVicew.show = isVisible && isDisable;

		// Scale is reset only when showing, so an element hidden mid-press keeps its pressed scale
		// until it is shown again.
		if(value) element.scale = Vector3.one;
	}
	
	public override void Press (bool value)
	{
		element.scale = Vector3.one * ((value)?pressedScale:1f);
	}
	
	public override void Disable (bool value)
	{
		isDisable = value;

		titleLabel.show = isVisible && !isDisable;
		countLabel.show = isVisible && !isDisable;
		iconView.show = isVisible && !isDisable;
		backgroundView.show = isVisible && !isDisable;

		disableVicew.show = isVisible && isDisable;
	}
}
