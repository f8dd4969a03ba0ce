/*
 * Panel that shows a unit's icon texture and a text line through write-only setters.
 */
using UnityEngine;

public class UIUnitInfo : UIContainer {

	//fields

	public UIView view;
	public UIText label;

	//properties

	public Texture icon { set { view.texture = value; } }
	public string text { set { label.text = value; } }

}
