/*
 * Base of every UI element: show is a logical flag that leaves the GameObject active, so hidden
 * elements keep running; depth orders the elements that take touches (see UIManager).
 */
using UnityEngine;

public class UIElement : AObject {
	public int depth;

	bool visible = true;

	public Transform uiTransform {
		get { return goTransform; }
	}

	public Vector3 scale {
		get { return localScale; }
		set { localScale = value; }
	}

	public override bool show {
		get { return visible; }
		set { visible = value; }
	}
}
