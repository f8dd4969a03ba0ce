/*
 * Drives a spell-slot button. One indicator switches between a default look and an icon, another
 * marks the slot as used, and a press swaps the normal and pressed looks while enlarging the
 * element.
 */
using UnityEngine;

public class UIMagicButtonView : UIButtonView 
{
	public UIIndicator normal;
	public UIElement pressed;
	public UIIndicator type;

	public float pressedScale = 1.16f;
	
	public UIView iconView;
	public UIView defaultView;
	public UIElement element;

	bool isVisible;

	public Texture icon { set {
			// A null texture selects indicator state 0; otherwise the texture is applied first and
			// then state 1 shows it.
			if(value == null)
			{
				type.SetState(0);
			}
			else
			{
				iconView.texture = value;
				type.SetState(1);
			}
		}
	}

	public bool used { set {
			normal.SetState(value?1:0);
			// A used slot fades the default view to 30% opacity.
			defaultView.alpha = value?0.3f:1;
		}
	}

	public override void Show (bool value)
	{
		isVisible = value;

		normal.show = isVisible;
		pressed.show = false;
		type.show = isVisible;
		
		element.scale = Vector3.one;
	}
	
	public override void Press (bool value)
	{
		normal.show = isVisible && !value;
		pressed.show = isVisible && value;

		element.scale = Vector3.one * ((value)?pressedScale:1f);
	}

	public void SetBlock(bool value)
	{

	}
}
