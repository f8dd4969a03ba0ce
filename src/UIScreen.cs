/*
 * Screen that shows one of several layers at a time. Showing the screen shows the stored layer,
 * and hiding it hides every layer.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIScreen : UILayer
{
	public List<UIElement> layers;
	public int layerIndex;

	public override bool show {
		get { return base.show; }
		set {
			base.show = value;
			
			SetVisible(value);
		}
		
	}
	
	public void SetLayer(int layerIndex)
	{
		for(int i=0; i<layers.Count; i++)
		{
			if(layers[i] != null)
			{
				// Layers stay hidden while the screen is hidden, but the index is still stored, so
				// the chosen layer appears on the next show.
				layers[i].show = show && i == layerIndex;
			}
		}

		this.layerIndex = layerIndex;
	}

	public void SetLayer(UIElement element)
	{
		// An element that is not in the list gives index -1, which hides every layer.
		SetLayer(layers.IndexOf(element));
	}

	protected virtual void SetVisible(bool value)
	{
		if(value)
		{
			SetLayer(layerIndex);
		}
		else
		{
			Hide();
		}
	}

	protected virtual void Hide()
	{
		for(int i=0; i<layers.Count; i++)
		{
			if(layers[i] != null)
			{
				layers[i].show = false;
			}
		}
	}

	[ContextMenu("Show layer")]
	void ShowLayer()
	{
		SetLayer(layerIndex);
	}
}
