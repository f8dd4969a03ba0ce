/*
 * Toggles only the mesh renderer, leaving the element's own show state untouched.
 */
using UnityEngine;


public class UIPuzzleElement : UIElement
{
	public MeshRenderer meshRenderer;
	
	public bool visible { set {
			meshRenderer.enabled = value;
		}
	}
}
