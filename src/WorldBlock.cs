/*
 * Represents one landscape tile placed in the scene. It reads its element, obstacle state and cell
 * from the shared World, using its own position. The World is found on first use and kept. Clones
 * made with Instantiate keep the prefab's name, which WorldBuilder uses to match scene tiles to
 * prefabs.
 */
using UnityEngine;

public class WorldBlock : AObject
{
    /// <summary>
    /// Set by Init and hidden from the inspector.
    /// </summary>
    [HideInInspector]
    public int x;
    [HideInInspector]
    public int y;

    public Setting setting;

    public bool border;

    public GameObject worldMapTile;

    private World worldReference;

    public InteractiveElement element
    {
        get { return world.GetElement(position); }
    }

    /// <summary>
    /// True when the cell's pathfinding weight is negative.
    /// </summary>
    public virtual bool obstacle
    {
        get { return world.GetWeight(position) < 0; }
    }

    public World.Location location
    {
        get { return world.GetLocationInWorld(position); }
    }

    protected World world
    {
        get
        {
            if (worldReference == null)
            {
                worldReference = World.Find();
            }
            return worldReference;
        }
    }

    public static T[] FindAll<T>() where T : WorldBlock
    {
        return (T[])FindObjectsOfType(typeof(T));
    }

    /// <summary>
    /// Unity appends a suffix to clone names; copying the name back keeps it equal to the prefab's,
    /// which GetMap and GetBlockMask compare against.
    /// </summary>
    public WorldBlock Instantiate(Vector3 position, Quaternion rotation, Transform parent = null)
    {
        WorldBlock clone = (WorldBlock)Instantiate(this, position, rotation);
        clone.parent = parent;
        clone.name = name;
        return clone;
    }

    /// <summary>
    /// Renames the block after its coordinates, so (3,1) gives Block[3x1].
    /// </summary>
    public void Init(int x, int y)
    {
        this.x = x;
        this.y = y;
        name = string.Format("Block[{0}x{1}]", x, y);
    }

    /// <summary>
    /// Selecting a block in the editor snaps it to the centre of its cell.
    /// </summary>
    private void OnDrawGizmosSelected()
    {
        if (world != null)
        {
            position = world.GetPosition(world.GetLocationInWorld(position));
        }
    }
}
