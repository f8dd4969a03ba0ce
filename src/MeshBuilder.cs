using UnityEngine;

public static class MeshBuilder {
	public static Mesh CreatePlaneTree(bool vertical) {
		return new Mesh();
	}
}
