/*
 * Sets a minimap tile's renderer material by its type; materials must follow the enum's order.
 */
using UnityEngine;

public class WorldMapTile : MonoBehaviour
{
    public enum Type
    {
        Default,
        Trees,
        Rocks,
        Castle,
        Town,
    }

    public Renderer tileRenderer;

    public Material[] materials;

    public void SetType(Type type)
    {
        tileRenderer.material = materials[(int) type];
    }
}
