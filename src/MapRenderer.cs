/*
 * Holds the camera that renders the map texture. Editor menu commands snap the object onto the
 * world grid and move the camera to aim at it.
 */
using UnityEngine;


public class MapRenderer : AObject
{
	public Camera renderCamera;
	
	public Texture mapTaxture
	{
		get { return renderCamera.targetTexture; }
	}

	void Start()
	{
	}

	[ContextMenu("Set location in the World")]
	private void SetWorldLocation()
	{
		World world = World.Find();

		position = world.GetPosition(world.GetLocationInWorld(position));
	}

	[ContextMenu("Correct Camera Location")]
	private void CorrectCameraLocation()
	{
		Transform child = renderCamera.transform;

		Vector3 localPosition = child.localPosition;
		// Places the tilted camera so it looks at the parent's origin: pitch 60 and height 10 give
		// z = -tan(30°)·10 ≈ -5.77.
		localPosition.z = - Mathf.Tan(Mathf.Deg2Rad * (90 - child.rotation.eulerAngles.x)) * localPosition.y;

		child.localPosition = localPosition;
	}
}
