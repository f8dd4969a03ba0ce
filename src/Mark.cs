/*
 * Pooled minimap marker: Instantiate pops a copy from SceneResources, activates it and parents its
 * UI element, and Remove deactivates it and pushes it back.
 */
using UnityEngine;


public class Mark : AObject
{
	public UIElement uiElement;
	public Renderer meshRenderer;

	public Mark Instantiate(Vector3 position, Quaternion rotation, Transform root)
	{
		GameObject clone = SceneResources.Pop(gameObject, position, rotation);

		clone.SetActiveRecursively(true);
		Mark mark = clone.GetComponent<Mark>();
		mark.uiElement.parent = root;

		return mark;
	}

	public void Remove()
	{
		gameObject.SetActiveRecursively(false);
		SceneResources.Push(gameObject);
	}

	/// <summary>
	/// The mesh and the UI element are switched separately, so a mark can be hidden one way while
	/// shown the other.
	/// </summary>
	public void SetEnable(bool value)
	{
		meshRenderer.enabled = value;
	}

	public void SetVisible(bool value)
	{
		uiElement.show = value;
	}
}
