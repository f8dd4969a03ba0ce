/*
 * Holds the scene's scroll components. Find caches the first MagicController found, and
 * GetPlayerScrolls returns, in array order, the scrolls the player holds at least one of.
 */
using UnityEngine;

using System.Collections.Generic;

public class MagicController : MonoBehaviour
{
	public MagicScroll[] scrolls;

	private static MagicController controllerReference;

	public static MagicController Find()
	{
		if (controllerReference == null)
		{
			controllerReference = (MagicController)FindObjectOfType(typeof(MagicController));
		}
		
		return controllerReference;
	}

	public List<MagicScroll> GetPlayerScrolls()
	{
		List<MagicScroll> collection = new List<MagicScroll>();

		for (int index = 0; index < scrolls.Length; index++)
		{
			MagicScroll scroll = scrolls[index];

			// count reads the player's stored amount for this scroll's name.
			if (scroll.count > 0)
			{
				collection.Add(scroll);
			}
		}

		return collection;
	}
}
