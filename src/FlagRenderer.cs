/*
 * Waves a flag by shifting each vertex's z along a sine wave whose phase grows with elapsed time
 * and vertex index. It starts from vertex positions captured in Awake, so offsets never
 * accumulate, and it runs only while the renderer is visible.
 */
using UnityEngine;

public class FlagRenderer : MonoBehaviour {
	private MeshRenderer meshRenderer;
	private Vector3[] baseHeight;
	private Mesh mesh;
	
	public float scale = 0.05f;
	public float speed = 4;
	public float step = 0.4f;
	
	private float time;

	void Awake () {
		meshRenderer = gameObject.GetComponent<MeshRenderer> ();
		MeshFilter meshFilter = gameObject.GetComponent<MeshFilter> ();
		mesh = meshFilter.mesh;
		baseHeight = mesh.vertices;
	}
	
	void FixedUpdate () {
		if (meshRenderer.isVisible) {
			Vector3[] offsetHeight = new Vector3[baseHeight.Length];
			time += Time.deltaTime;
			for (int i = 0; i < offsetHeight.Length; i++) {
				Vector3 vertex = baseHeight [i];
				vertex.z += Mathf.Sin (time * speed + i*step) * scale;
				offsetHeight [i] = vertex;
			}
			mesh.vertices = offsetHeight;
		}
	}
}
