/*
 * Tab look that shows either the normal or the selected view, gated on visibility; the extra
 * elements follow visibility only.
 */
using UnityEngine;


public class UITabButtonView : UIButtonView 
{
	public UIView normal;
	public UIView selected;

	public UIElement[] elements;

	bool isSelected;

	bool isVisible;

	public override void Show (bool value)
	{
		isVisible = value;
		for(int i=0; i<elements.Length; i++)
		{
			elements[i].show = value;
		}

		normal.show = isVisible && !isSelected; 
		selected.show = isVisible && isSelected; 
	}

	public override void Select (bool value)
	{
		isSelected = value;

		// Stored even while hidden, so the next Show(true) picks the right look.
		normal.show = isVisible && !isSelected; 
		selected.show = isVisible && isSelected; 
	}
}
