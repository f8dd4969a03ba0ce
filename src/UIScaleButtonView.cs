/*
 * Swaps a normal and a pressed look and enlarges one element while pressed. Show always resets to
 * the unpressed look at normal scale.
 */
using UnityEngine;

public class UIScaleButtonView : UIButtonView 
{
	public float pressedScale = 1.16f;

	public UIElement normal;
	public UIElement pressed;
	
	public UIElement[] elements;

	public UIElement scaleElement;

	bool isVisible;

	public override void Show (bool value)
	{
		isVisible = value;

		normal.show = value;
		pressed.show = false;
		
		for(int i=0; i<elements.Length; i++)
		{
			elements[i].show = value;
		}

		scaleElement.scale = Vector3.one;
	}
	
	public override void Press (bool value)
	{
		// Press is gated on visibility, so pressing a hidden button keeps both looks hidden.
		normal.show = isVisible && !value;
		pressed.show = isVisible && value;

		scaleElement.scale = (value)?Vector3.one * pressedScale:Vector3.one;
	}
}
