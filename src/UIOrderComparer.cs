/*
 * Sorts UIEventListener instances by ascending order value; listeners with equal order compare as
 * equal.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UIOrderComparer:Comparer<UIEventListener>
{
	public override int Compare( UIEventListener a, UIEventListener b)
	{
		int ai = a.order;
		int bi = b.order;
		if ( ai == bi )
			return 0;
		return (ai < bi? -1:1);
	}
}
