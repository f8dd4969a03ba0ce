/*
 * Base receiver that WorldBuilder.LoadMap notifies; the default does nothing.
 */
using UnityEngine;

public class WorldBuilderListener : AObject
{
    public virtual void OnMapLoaded(WorldBuilder worldBuilder)
    {
        // Do nothing
    }
}
