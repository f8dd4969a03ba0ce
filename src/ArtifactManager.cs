/*
 * Holds the scene's artifacts, one for each ArtifactType, for the hero screen.
 */
using UnityEngine;

public class ArtifactManager : MonoBehaviour {
	private static ArtifactManager managerReference;

	public Artifact[] artifacts;

	public static ArtifactManager Find() {
		if (managerReference == null) {
			managerReference = (ArtifactManager)FindObjectOfType(typeof(ArtifactManager));
		}
		return managerReference;
	}
}
