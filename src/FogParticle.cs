/*
 * A fog tile whose visibility is set through its renderer, cloned from a prefab and attached to a
 * parent transform so it moves with that parent.
 */
using UnityEngine;

public class FogParticle : AObject {

	public Renderer meshRenderer;

	public bool visible {
		set {
			meshRenderer.enabled = value;
		}
	}

	public FogParticle Instantiate(Vector3 position, Quaternion rotation, Transform parent = null) {
		FogParticle fogParticle = (FogParticle)Instantiate(this, position, rotation);
		fogParticle.parent = parent;
		return fogParticle;
	}

}
