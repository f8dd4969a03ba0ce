/*
 * A UI label drawn by its renderer: the text, its colour and alpha (on the renderer's material);
 * show enables or disables the renderer.
 */
using UnityEngine;

[RequireComponent(typeof(MeshRenderer))]
public class UIText : UIElement {
	public string text { get; set; } = string.Empty;

	public Color color {
		get { return renderer.material.color; }
		set { renderer.material.color = value; }
	}

	public float alpha {
		get { return color.a; }
		set {
			Color current = color;
			current.a = value;
			color = current;
		}
	}

	public override bool show {
		get { return base.show; }
		set {
			base.show = value;
			renderer.enabled = value;
		}
	}
}
