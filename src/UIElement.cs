using UnityEngine;

public class UIElement : AObject {
	public int depth;

	private bool visible = true;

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
