/*
 * Holds the puzzle's element list; an editor menu command fills it from the children.
 */
using UnityEngine;

public class UIPuzzle : UIContainer 
{
	public UIPuzzleElement[] elements;
	
	[ContextMenu("Get Element")]
	void GetElements() 
	{
		elements = GetComponentsInChildren<UIPuzzleElement>();	
	}
}
