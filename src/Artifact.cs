/*
 * An artifact the hero can own; its GameObject name is its title. Crypts hold one as their
 * reward, and ArtifactManager lists one for each ArtifactType.
 */
using UnityEngine;

public class Artifact : MonoBehaviour {
	public ArtifactType type;
	public Texture icon;
	public string description;
	public string longDescription;
}
