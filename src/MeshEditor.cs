using UnityEngine;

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

	protected void UpdateAlpha(float value) {
		alphaSource = value;
	}

	protected virtual void RebuildMesh() {
	}
}
