/*
 * Clones its GameObject with the same parent and position, giving every child MeshFilter its own
 * mesh copy so edits to the clone leave the original's shared mesh untouched.
 */
using UnityEngine;

public class UIElementEditor : MonoBehaviour {
	
	public bool saveMesh = true;

	public UIElementEditor Dublecate(){
		GameObject clone = Instantiate(gameObject) as GameObject;
		clone.transform.position = transform.position;
		clone.transform.parent = transform.parent;
		MeshFilter[] filters = clone.GetComponentsInChildren<MeshFilter>();
		foreach(MeshFilter filter in filters){
			filter.mesh = Instantiate(filter.sharedMesh) as Mesh;
		}
		return clone.GetComponent<UIElementEditor>();
	}
}
