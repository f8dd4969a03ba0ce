/*
 * A textured UI element drawn by its renderer: texture and alpha live on the renderer's material,
 * and show enables or disables the renderer.
 */
using UnityEngine;

[RequireComponent(typeof(MeshRenderer))]
public class UIView : UIElement {
	public Texture texture {
		get { return renderer.material.mainTexture; }
		set { renderer.material.mainTexture = value; }
	}

	public float alpha {
		get { return renderer.material.color.a; }
		set {
			Color color = renderer.material.color;
			color.a = value;
			renderer.material.color = color;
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
