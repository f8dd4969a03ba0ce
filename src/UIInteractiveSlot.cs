/*
 * Slot in a sortable bar. It remembers a target location, hit-tests against that location, swaps
 * locations with another slot, and slides toward its location in Update.
 */
using UnityEngine;

public class UIInteractiveSlot : UIContainer 
{
	const float DEFAULT_SCALE = 1f;
	const float TOUCH_SCALE = 0.8f;

	public Vector2 size;

	public Vector3 location;

	public bool modifiable { get; protected set; }
	
	public float animationSpeed;
	
	Rect bound { get {
			var center = location;
			return new Rect(center.x-size.x/2, center.y-size.y/2, size.x, size.y);
		}
	}

	void Start()
	{
		// The starting position becomes the first target, so a slot rests where it was laid out.
		location = position;
	}

	public bool Contains(Ray ray)
	{
		// Hit-testing uses the target location rather than the animated position, so a swapped
		// slot is found at its new place at once.
		return bound.Contains(ray.origin);
	}

	public void OnTouch(bool value)
	{
		// A touched slot shrinks to 0.8 and returns to 1 on release.
		scale = (value)?Vector3.one * TOUCH_SCALE:Vector3.one * DEFAULT_SCALE;
	}

	public void Switch(UIInteractiveSlot slot)
	{
		var temp = location;

		location = slot.location;
		slot.location = temp;
	}

	void Update()
	{
		if(show)
		{
			if(location != position)
			{
				var timeLeft =  Vector3.Distance(position, location) / animationSpeed;
				position = Vector3.Lerp(position, location, Time.deltaTime/timeLeft);
			}
		}
	}

	void OnDrawGizmos()
	{
		if(show)
		{
			Gizmos.color = Color.green;
			Gizmos.DrawWireCube(position, new Vector3(size.x, size.y, 0));
		}
	}
}
