/*
 * Reorderable bar of slots. A touch that begins on a slot selects it, dragging over another slot
 * swaps the two, and releasing on the same slot without any swap counts as a click.
 */
using UnityEngine;
using System.Collections.Generic;

public class UISortBar : UIContainer, UIEventListener
{
	public List<UIInteractiveSlot> slots;

	public Vector2 size;

	bool isModified;
	UIInteractiveSlot selectedSlot;

	public event System.Action<UISortBar, UIInteractiveSlot> onElementTouch;
	public event System.Action<UISortBar, int> onElementClicked;
	public event System.Action<UISortBar, int, int> onElementReplaced;

	Rect bound { get {
			var center = position;
			return new Rect(center.x-size.x/2, center.y-size.y/2, size.x, size.y);
		}
	}
	
	public int order { get { return depth; } }
	public bool Contains(Ray ray)
	{
		return show && bound.Contains(ray.origin);
	}

	public bool SetEvent(UITouch touch)
	{
		switch(touch.phase)
		{
			case TouchPhase.Began:
				// Each touch starts with no selection, and the first slot under the touch wins.
				selectedSlot = null;
				for(int i=0; i<slots.Count; i++)
				{
					if(slots[i].Contains(touch.ray))
					{
						selectedSlot = slots[i];
						break;
					}
				}
				
				if(selectedSlot != null)
				{
					if(onElementTouch != null) onElementTouch(this, selectedSlot);
					selectedSlot.OnTouch(true);
					isModified = false;
				}
				
				
				break;
			case TouchPhase.Moved:
				// Slots whose modifiable is false can be tapped but not dragged.
				if(selectedSlot != null && selectedSlot.modifiable)
				{
					for(int i=0; i<slots.Count; i++)
					{
						var slot = slots[i];
						if(slot.Contains(touch.ray) && slot != selectedSlot)
						{
							// Swapping the targets moves both slots visually, and the list is
							// swapped to match so that list order is always display order.
							selectedSlot.Switch(slot);
							isModified = true;

							var selectedSlotIndex = slots.IndexOf(selectedSlot); 
							
							slots[i] = selectedSlot;
							slots[selectedSlotIndex] = slot;

							// Reports the selected slot's old index and the index it moved to.
							if(onElementReplaced != null) onElementReplaced(this, selectedSlotIndex, i);
							break;
						}
					}
				}
				break;
				case TouchPhase.Ended:
				case TouchPhase.Canceled:
				if(selectedSlot != null)
				{
					// Any swap during the touch suppresses the click, and the touch must still be
					// over the selected slot when it ends.
					if(!isModified)
					{
						for(int i=0; i<slots.Count; i++)
						{
							if(slots[i].Contains(touch.ray) && slots[i] == selectedSlot)
							{
								if(onElementClicked != null) onElementClicked(this, i);
								break;
							}
						}
					}

					selectedSlot.OnTouch(false);
				}
				break;
		}

		// Always returns true, including for touches that hit no slot.
		return true;
	}

	void OnDrawGizmos()
	{
		if(show)
		{
			Gizmos.color = Color.blue;
			Gizmos.DrawWireCube(position, new Vector3(size.x, size.y, 0));
		}
	}
}
