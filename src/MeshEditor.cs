/*
 * Base of the editors that shape a UI element's mesh: subclasses keep uv and size and write them
 * into the shared mesh; the mesh is rebuilt when it is missing, and UpdateAlpha writes the alpha
 * into the vertex colours.
 */
using UnityEngine;

[RequireComponent(typeof(MeshFilter))]
public class MeshEditor : MonoBehaviour {
	public float alphaSource = 1f;

	public virtual Rect uv { get; set; }

	public virtual Vector2 size { get; set; }

	protected MeshFilter meshFilter {
		get { return GetComponent<MeshFilter>(); }
	}

	protected Mesh sharedMesh {
		get { return meshFilter.sharedMesh; }
	}

	void Awake() {
		RebuildMesh();
	}

	protected void UpdateAlpha(float value) {
		alphaSource = value;
		Color[] colors = new Color[sharedMesh.vertices.Length];
		for (int i = 0; i < colors.Length; i++) {
			colors[i] = new Color(1f, 1f, 1f, value);
		}
		sharedMesh.colors = colors;
	}

	protected virtual void RebuildMesh() {
	}
}
