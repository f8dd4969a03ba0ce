/*
 * Shows exactly one of three state elements plus an icon, and gates all of them on the last Show
 * call. The State value is used as the index into the states array.
 */
using UnityEngine;

public class UIIconButtonView : UIButtonView
{
	const int STATES = 3;
	public enum State
	{
		Normal, Pressed, Disabled
	}

	public UIElement[] states = new UIElement[STATES];
	public UIView icon;
	public State state;

	bool visible;
	
	public override void Show (bool value)
	{
		visible = value;

		if(value)
		{
			SetState(state);
		}
		else
		{
			foreach(var element in states)
			{
				if(element != null) element.show = false;
			}

			icon.show = false;
		}
	}
	
	public override void Press (bool value)
	{
		SetState((value)?State.Pressed:State.Normal);
	}
	
	public override void Disable (bool value)
	{
		SetState((value)?State.Disabled:State.Normal);
	}

	/// <summary>
	/// The state is stored even while hidden, so a later Show(true) restores it. For example,
	/// Disabled is 2, so only states[2] is shown.
	/// </summary>
	public void SetState(State value)
	{
		state = value;

		for(int i=0; i<states.Length; i++)
		{
			if(states[i] != null) states[i].show = visible && i == (int)state;
		}

		icon.show = visible;
	}
}
