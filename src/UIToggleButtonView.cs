/*
 * Toggle button view that swaps a normal and a pressed view and scales the element up while
 * pressed. An icon with two frames marks selection.
 */
using UnityEngine;

public class UIToggleButtonView : UIButtonView {

	//fields

	public UIView normal;
	public UIView pressed;
	public UIIndicator icon;
	public UIElement element;
	public float pressedScale = 1.16f;

	private bool isVisible;


	//functions

	public override void Show( bool value ) {
		isVisible = value;
		normal.show = value;
		icon.show = value;
		pressed.show = false;
		element.scale = Vector3.one;
	}

	public override void Press( bool value ) {
		// isVisible gates both views, so a press on a hidden button keeps them hidden but still
		// changes the scale.
		normal.show = isVisible && !value;
		pressed.show = isVisible && value;
		element.scale = value ? Vector3.one * pressedScale : Vector3.one;
	}

	public void SetSelected( bool value ) {
        // Frame 1 marks selected and frame 0 unselected.
        icon.SetState ( value ? 1 : 0 );
	}

}
