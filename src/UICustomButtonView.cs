/*
 * Keeps a button's normal, pressed and disabled looks consistent by remembering both visibility
 * and the disabled flag. Show and Disable can therefore be called in either order and give the
 * same picture.
 */
using UnityEngine;

public class UICustomButtonView : UIButtonView 
{
	public UIView normal;
	public UIView pressed;
	public UIView disable;
	
	public UIElement[] elements;

	bool isVisible;
	bool isDisable;

	public override void Show (bool value)
	{
		isVisible = value;

		if(normal != null) normal.show = isVisible && !isDisable; 
		if(pressed != null) pressed.show = false; 
		if(disable != null) disable.show = isVisible && isDisable;

		// The extra elements follow visibility only and ignore the disabled flag.
		for(int i=0; i<elements.Length; i++)
		{
			elements[i].show = isVisible;
		}
	}
	
	public override void Press (bool value)
	{
		if(normal != null) normal.show = !value; 
		if(pressed != null) pressed.show = value;
	}
	
	public override void Disable (bool value)
	{
		isDisable = value;

		if(normal != null) normal.show = isVisible && !isDisable; 
		if(pressed != null) pressed.show = false; 
		if(disable != null) disable.show = isVisible && isDisable;
	}
}
