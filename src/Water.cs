/*
 * Swings the material's _Blend between 0 and 1 along a sine whose phase advances by speed radians
 * per second.
 */
using UnityEngine;

[RequireComponent(typeof(Renderer))]
public class Water : MonoBehaviour {
	
	public float speed;
	
	Material material;
	float timer;
	
	void Start() {
		material = renderer.material;
	}
	
	void FixedUpdate() {
		material.SetFloat("_Blend", 0.5f - Mathf.Sin(timer += speed * Time.deltaTime)/2f);
	}
}
