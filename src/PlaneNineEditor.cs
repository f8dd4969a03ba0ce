/*
 * Shapes a nine-slice plane: a 4x4 grid of vertices whose outer rows and columns keep the border
 * while the middle stretches to size. The mesh is built when missing.
 */
using UnityEngine;

public class PlaneNineEditor : MeshEditor {
	public Vector2 sizeSource = new Vector2(64, 64);
	public float borderSource = 16f;

	public override Vector2 size {
		get { return sizeSource; }
		set { UpdateSize(value); }
	}

	// Columns and rows run -size/2, -size/2 + border, size/2 - border, size/2.
	void UpdateSize(Vector2 value) {
		sizeSource = value;
		Vector2 c = value / 2;
		float[] xs = { -c.x, -c.x + borderSource, c.x - borderSource, c.x };
		float[] ys = { -c.y, -c.y + borderSource, c.y - borderSource, c.y };
		Vector3[] vertices = sharedMesh.vertices;
		for (int i = 0; i < 16; i++) {
			vertices[i] = new Vector3(xs[i % 4], ys[i / 4], 0);
		}
		sharedMesh.vertices = vertices;
		sharedMesh.RecalculateBounds();
	}

	protected override void RebuildMesh() {
		if (meshFilter.sharedMesh == null) {
			var mesh = new Mesh();
			var uv = new Vector2[16];
			var triangles = new int[54];
			for (int i = 0; i < 16; i++) {
				uv[i] = new Vector2((i % 4) / 3f, (i / 4) / 3f);
			}
			for (int quad = 0; quad < 9; quad++) {
				int v = quad / 3 * 4 + quad % 3;
				new[] { v, v + 4, v + 5, v, v + 5, v + 1 }.CopyTo(triangles, quad * 6);
			}
			mesh.vertices = new Vector3[16];
			mesh.uv = uv;
			mesh.triangles = triangles;
			meshFilter.sharedMesh = mesh;
			UpdateSize(sizeSource);
			UpdateAlpha(alphaSource);
		}
	}
}
