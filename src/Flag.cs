/*
 * A castle's flag: its material is the one set on its renderer.
 */
using UnityEngine;

public class Flag : MonoBehaviour {
	public Material material {
		get { return renderer.sharedMaterial; }
		set { renderer.sharedMaterial = value; }
	}
}
