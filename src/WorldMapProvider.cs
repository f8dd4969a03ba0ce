/*
 * Base source of packed cell masks for WorldBuilder; it returns null unless overridden.
 */
using UnityEngine;

public class WorldMapProvider : AObject
{
    public virtual int[] GetMap()
    {
        return null;
    }
}
