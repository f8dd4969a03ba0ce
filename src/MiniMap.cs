/*
 * Scrolling minimap: it scales a private copy of the map material so the view covers mapScale of a
 * mapSize-wide world, and each LateUpdate offsets the texture to centre on the player. Each
 * FixedUpdate places one Mark per target within visibleRange of the player on both x and z. It
 * reuses marks in list order, creates more when needed and disables the leftovers. Callers manage
 * the targets with AddTarget and RemoveTarget.
 */
using UnityEngine;

using System.Collections.Generic;

public class MiniMap : UIContainer
{
	public float mapSize = 200.0f;
	public float mapScale = 1.0f;

	public Renderer mapRenderer;

	public float visibleRange;
	public Mark markPrefab;

	public List<AObject> targets;
	public List<Mark> marks;

	private Player player;

	private Material material;

	private float scaleRate;

	private static MiniMap miniMapReference;

	public static MiniMap Find()
	{
		if (miniMapReference == null)
		{
			miniMapReference = FindObjectOfType(typeof(MiniMap)) as MiniMap;
		}
		
		return miniMapReference;
	}

	void Start()
	{
		// Texture scale and offset then change only this renderer's copy.
		material = (Material)Instantiate(mapRenderer.material);
		mapRenderer.material = material;
		
		// Example: mapScale 50 and mapSize 200 give 0.25, so a quarter of the texture is visible.
		scaleRate = mapScale / mapSize;

		// set the map scale
		material.SetTextureScale("_MainTex", Vector2.one * scaleRate);
		material.SetTextureScale("_FogTex", Vector2.one * scaleRate);

		player = Player.Find();

		UpdateLocation();
	}

	void FixedUpdate()
	{
		int count = 0;

		Vector3 point = player.position;
		
		for (int index = 0; index < targets.Count; index++)
		{
			Vector3 pos = targets[index].position;

			if (IsRangeLow(pos, point, visibleRange))
			{
				Mark mark = (count < marks.Count) ? marks[count] : InstatiateMark();
				count++;

				// Dividing by scaleRate turns the world offset into UI units, so 10 world units
				// become 40 at 0.25; world x and z map to UI x and y.
				Vector3 local = (pos - point) / scaleRate;

				mark.SetEnable(true);
				mark.localPosition = new Vector3(local.x, local.z, 0);
			}
		}

		for (int index = count; index < marks.Count; index++)
		{
			marks[index].SetEnable(false);
		}
	}

	public void AddTarget(AObject target)
	{
		targets.Add(target);
	}

	public void RemoveTarget(AObject target)
	{
		targets.Remove(target);
	}

	void LateUpdate()
	{
		UpdateLocation();
	}

	private Mark InstatiateMark()
	{
		Mark clone = markPrefab.Instantiate(position, rotation, uiTransform);

		clone.SetVisible(show);
		marks.Add(clone);

		return clone;
	}

	private void UpdateLocation()
	{
		Vector3 point = player.position;
		
		// get right normalized percent coordinates 
		float xRate = point.x / mapSize;
		float zRate = point.z / mapSize;
		
		// translate to the map corner
		xRate -= scaleRate / 2;
		zRate -= scaleRate / 2;

		// set the correct offset
		Vector2 offset = new Vector2(xRate, zRate);
		material.SetTextureOffset("_MainTex", offset);
		material.SetTextureOffset("_FogTex", offset);
	}

	private bool IsRangeLow(Vector3 pointA, Vector3 pointB, float range)
	{
		return Mathf.Abs(pointA.x - pointB.x) < range && Mathf.Abs(pointA.z - pointB.z) < range;
	}
}
