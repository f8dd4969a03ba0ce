/*
 * Button view with one UIElement per state (Normal, Pressed, Disabled), indexed by the State enum
 * value. Only the element for the current state shows, and only while the button is visible. The
 * label hides while the button is disabled.
 */
using UnityEngine;

public class UITextButtonView : UIButtonView {

	//fields

	private const int STATES = 3;

	public UIText label;
	/// <summary>
	/// Entry order must match the State enum: 0 Normal, 1 Pressed, 2 Disabled. Null entries are
	/// skipped.
	/// </summary>
	public UIElement[] states = new UIElement[STATES];
	public State state;

	private bool visible;

	//properties

	public string text { get { return label != null ? label.text : string.Empty; } set { if (label != null) label.text = value; }}

	//functions

	public override void Show( bool value ) {
		visible = value;

		if ( value ) {
            // Showing reapplies the last state, so a button disabled while hidden returns
            // disabled.
            SetState ( state );
		}
		else {
			foreach ( UIElement element in states ) {
				if ( element != null ) element.show = false;
			}

			label.show = false;
		}

	}

	public override void Press( bool value ) {
		// Releasing a press returns to Normal, even from Disabled.
		SetState ( value ? State.Pressed : State.Normal );
	}

	public override void Disable( bool value ) {
		SetState ( value ? State.Disabled : State.Normal );
	}

    public void SetState ( State value ) {
        state = value;

        for ( int i = 0; i < states.Length; i++ ) {
			if ( states[i] != null ) states[i].show = visible && i == (int)state;
        }

        // While hidden, the label is left hidden.
        if ( visible ) label.show = state != State.Disabled;
    }

	public enum State { Normal, Pressed, Disabled }

}
