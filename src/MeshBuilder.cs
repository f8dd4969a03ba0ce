/*
 * Builds the unit planes the mesh editors shape: CreatePlaneTree gives eight vertices in pairs
 * (0,1) to (6,7) along the axis (x, or y when vertical), making three quads: two caps and a middle.
 */
using UnityEngine;

public static class MeshBuilder {
	public static Mesh CreatePlaneTree(bool vertical) {
		var mesh = new Mesh();
		var vertices = new Vector3[8];
		var uv = new Vector2[8];
		for (int i = 0; i < 8; i++) {
			float along = (i / 2) / 3f, across = i % 2;
			vertices[i] = vertical ? new Vector3(across - 0.5f, along - 0.5f, 0) : new Vector3(along - 0.5f, across - 0.5f, 0);
			uv[i] = vertical ? new Vector2(across, along) : new Vector2(along, 1 - across);
		}
		var triangles = new int[18];
		for (int quad = 0; quad < 3; quad++) {
			int v = quad * 2;
			new[] { v, v + 1, v + 3, v, v + 3, v + 2 }.CopyTo(triangles, quad * 6);
		}
		mesh.vertices = vertices;
		mesh.uv = uv;
		mesh.triangles = triangles;
		mesh.RecalculateNormals();
		mesh.RecalculateBounds();
		return mesh;
	}
}
