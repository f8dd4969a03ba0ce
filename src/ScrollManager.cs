/*
 * Places scrolls in chests when a map loads and remembers the placement per player in PlayerPrefs.
 * On the first load, each scroll goes into up to scrollCount random chests and the chest ids are
 * saved in a flat array. Later loads read that array back and give each listed chest the same
 * scroll.
 */
using UnityEngine;

using System.Collections.Generic;
using System.Linq;

public class ScrollManager : WorldBuilderListener 
{
	public MagicScroll[] scrolls;
	public int scrollCount;

	private static ScrollManager managerReference;

	private string SCROLLS_MAP
	{
		get { return string.Format("player.{0}.scroll.map", Player.id); }
	}

	public static ScrollManager Find()
	{
		if (managerReference == null)
		{
			managerReference = (ScrollManager)FindObjectOfType(typeof(ScrollManager));
		}

        return managerReference;
	}

	public override void OnMapLoaded(WorldBuilder worldBuilder)
	{
		List<Chest> chests = new List<Chest>(InteractiveElement.FindAll<Chest>());

		if (PlayerPrefs.HasKey(SCROLLS_MAP))
		{
			string[] map = PlayerPrefsX.GetStringArray(SCROLLS_MAP);

			for (int index = 0; index < scrolls.Length; index++)
			{
				for (int n = 0; n < scrollCount; n++)
				{
					// Slot is scroll index times scrollCount plus n; with scrollCount 3, scroll 2
					// and n 1 it reads slot 7.
					string key = map[index * scrollCount + n];

					if (key == null)
					{
						continue;
					}
					
					for (int j = 0; j < chests.Count; j++)
					{
						if (chests[j].id == key)
						{
							chests[j].scroll = scrolls[index];
							// Matched chests leave the list, so each chest gets at most one
							// scroll.
							chests.RemoveAt(j);

							break;
						}
					}
				}
			}
		}
		else
		{
			string[] map = new string[scrolls.Length * scrollCount];

			for (int index = 0; index < scrolls.Length; index++)
			{
				MagicScroll scroll = scrolls[index];

				for (int n = 0; n < scrollCount; n++)
				{
					if (chests.Count > 0)
					{
						Chest chest = chests[Random.Range(0, chests.Count)];

						chest.scroll = scroll;
						chests.Remove(chest);

						map[index * scrollCount + n] = chest.id;
					}
					else
					{
						// When chests run out, the remaining slots stay null.
						break;
					}
				}
			}

			PlayerPrefsX.SetStringArray(SCROLLS_MAP, map);
		}
	}
}
