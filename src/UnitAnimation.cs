/*
 * Base animation with zero length and an empty Play that subclasses override.
 */
using UnityEngine;

public class UnitAnimation : AObject
{
	public virtual float length
	{
		get
		{
			return 0;
		}
	}

	public virtual void Play() {}
	
}
