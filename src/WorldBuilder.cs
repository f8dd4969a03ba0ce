/*
 * Builds landscape and obstacle objects from one int per grid cell. Each int packs bit fields for
 * a presence flag, tile prefab index, content type, obstacle prefab index and rotation index.
 * LoadMap must run first: it fetches the array from the provider, resets the rendered-cell flags
 * and notifies listeners. In runtime builds, camera moves and the first hero's turn ends render
 * the fog-visible cells in a square around the new point, each cell at most once. In the editor,
 * GetMap encodes the scene into this format and BuildWorld rebuilds the scene from the provider's
 * map.
 */
using UnityEngine;

public class WorldBuilder : AObject
{
    /// <summary>
    /// Content type, stored in bits 5 and 6 of a cell mask.
    /// </summary>
    public enum Type
    {
        None,
        Obstacle,
        Element,
    }

    /// <summary>
    /// Bit 0 means the cell has a tile; without it GetTileIndex returns -1.
    /// </summary>
    private const int FLAG_MASK = 1 << 0;

    /// <summary>
    /// Bits 1 to 4 hold the tile prefab index, 0 to 15.
    /// </summary>
    private const int TILE_SHIFT = 0x01;
    private const int TILE_MASK = 0x0F;

    /// <summary>
    /// Bits 5 and 6 hold the Type value.
    /// </summary>
    private const int TYPE_SHIFT = 0x05;
    private const int TYPE_MASK = 0x03;

    /// <summary>
    /// Bits 7 to 12 hold the obstacle prefab index, 0 to 63.
    /// </summary>
    private const int OBSTACLE_SHIFT = 0x07;
    private const int OBSTACLE_MASK = 0x3F;

    /// <summary>
    /// Bits 13 to 16 hold the rotation index passed to the obstacle's Instantiate. For tile 2,
    /// obstacle 5 and angle 3 the mask is 1 + (2 &lt;&lt; 1) + (1 &lt;&lt; 5) + (5 &lt;&lt; 7) + (3
    /// &lt;&lt; 13) = 25253.
    /// </summary>
    private const int ANGLE_SHIFT = 0x0D;
    private const int ANGLE_MASK = 0x0F;

    public WorldBlock[] landscapePrefabs;
    public Obstacle[] obstaclePrefabs;

    public Transform landscapeRoot;
    public Transform environmentRoot;

    public int vision;

    public World world;

    public WorldMapProvider mapProvider;

    public WorldBuilderListener[] listeners;

    public bool buildInRuntime;

    /// <summary>
    /// Packed masks from the provider, indexed row-major like the World grid.
    /// </summary>
    private int[] worldMap;
    /// <summary>
    /// Cells already handled by RenderBlock(int); LoadMap resets it.
    /// </summary>
    private bool[] visionMap;

    /// <summary>
    /// Assigned only when buildInRuntime is set; the non-forced RenderBlock needs it.
    /// </summary>
    private FogOfWar fogOfWar;

    private static WorldBuilder builderReference;

    public static WorldBuilder Find()
    {
        if (builderReference == null)
        {
            builderReference = (WorldBuilder)FindObjectOfType(typeof(WorldBuilder));
        }
        return builderReference;
    }

    /// <summary>
    /// Subscribes only in runtime builds, so DynamicCamera and HeroController must exist at that
    /// point.
    /// </summary>
    private void Awake()
    {
        if (buildInRuntime)
        {
            DynamicCamera dynamicCamera = DynamicCamera.Find();
            dynamicCamera.onLocationUpdated += OnLocationUpdated;

            fogOfWar = FogOfWar.Find();

            HeroController heroController = HeroController.Find();
            heroController.onHeroInited += OnHeroInited;
        }
    }

    private void OnLocationUpdated(DynamicCamera dynamicCamera, World.Location location)
    {
        RenderBlock(dynamicCamera.position, vision);
    }

    private void OnHeroInited(HeroController heroController, Hero hero)
    {
        // Unsubscribes at once, so only the first initialised hero's turn ends trigger rendering.
        heroController.onHeroInited -= OnHeroInited;

        hero.onTurnEnded += OnTurnEnded;
    }

    private void OnTurnEnded(Hero hero)
    {
        RenderBlock(hero.position, vision);
    }

    /// <summary>
    /// Must run before RenderBlock(int), GetWorldBlock or GetObstacle, which read worldMap.
    /// Listeners are told only after both arrays exist.
    /// </summary>
    public void LoadMap()
    {
        worldMap = mapProvider.GetMap();
        visionMap = new bool[worldMap.Length];

        for (int i = 0; i < listeners.Length; i++)
        {
            listeners[i].OnMapLoaded(this);
        }
    }

    public WorldBlock GetWorldBlock(int index)
    {
        int titleIndex = GetTileIndex(index);
        return titleIndex >= 0 ? landscapePrefabs[titleIndex] : null;
    }

    public Obstacle GetObstacle(int index)
    {
        int obstacleIndex = GetObstacleIndex(index);
        return obstacleIndex >= 0 ? obstaclePrefabs[obstacleIndex] : null;
    }

    /// <summary>
    /// Walks a square of 2 * range + 1 cells per side in grid coordinates, which is 25 cells for
    /// range 2, clipped to the grid. Without force only cells the fog reports visible are rendered;
    /// with force the fog is not queried.
    /// </summary>
    public void RenderBlock(Vector3 point, int range, bool force = false)
    {
        World.Location location = world.GetLocationInWorld(point);
        for (int i = 0; i <= range * 2; i++)
        {
            for (int j = 0; j <= range * 2; j++)
            {
                World.Location test = new World.Location(location.x + (i - range), location.y + (j - range));
                if (test.Contains(world.cols, world.rows))
                {
                    if (force || fogOfWar.IsExtVisible(test.GetIndex(world.cols)))
                    {
                        RenderBlock(test.GetIndex(world.cols));
                    }
                }
            }
        }
    }

    /// <summary>
    /// Marks the cell even when it has no tile, so that cell is not decoded again.
    /// </summary>
    public void RenderBlock(int index)
    {
        if (!visionMap[index])
        {
            int titleIndex = GetTileIndex(index);
            if (titleIndex >= 0)
            {
                landscapePrefabs[titleIndex].Instantiate(world.GetPosition(index), Quaternion.identity, landscapeRoot);

                int obstacleIndex = GetObstacleIndex(index);
                int angleIndex = GetAngleIndex(index);
                if (obstacleIndex >= 0)
                {
                    obstaclePrefabs[obstacleIndex].Instantiate(world.GetPosition(index), angleIndex, environmentRoot);
                }
            }
            visionMap[index] = true;
        }
    }

    /// <summary>
    /// Decodes a mask given by the caller rather than one from worldMap, and neither reads nor
    /// updates visionMap. Only the Obstacle type adds an object; Element and None place just the
    /// tile. A mask without the flag bit places nothing.
    /// </summary>
    public void RenderBlock(int mask, Vector3 point, Transform landscapeRoot, Transform environmentRoot)
    {
        if ((mask & FLAG_MASK) > 0)
        {
            int titleIndex = (mask >> TILE_SHIFT) & TILE_MASK;
            if (titleIndex >= 0)
            {
                landscapePrefabs[titleIndex].Instantiate(point, Quaternion.identity, landscapeRoot);
                Type type = (Type) ((mask >> TYPE_SHIFT) & TYPE_MASK);
                switch (type)
                {
                    case Type.Obstacle:
                        int obstacleIndex = (mask >> OBSTACLE_SHIFT) & OBSTACLE_MASK;
                        int angleIndex = (mask >> ANGLE_SHIFT) & ANGLE_MASK;
                        if (obstacleIndex >= 0)
                        {
                            obstaclePrefabs[obstacleIndex].Instantiate(point, angleIndex, environmentRoot);
                        }
                        break;
                }
            }
        }
    }

    /// <summary>
    /// Returns -1 when the flag bit is clear; otherwise returns the 4-bit tile field, which is 2
    /// for mask 25253.
    /// </summary>
    private int GetTileIndex(int index)
    {
        int mask = worldMap[index];
        if ((mask & FLAG_MASK) > 0)
        {
            mask >>= TILE_SHIFT;
            return mask & TILE_MASK;
        }
        return -1;
    }

    /// <summary>
    /// Reads the type field without checking the flag bit.
    /// </summary>
    private Type GetTypeIndex(int index)
    {
        int mask = worldMap[index];
        mask >>= TYPE_SHIFT;
        return (Type) (mask & TYPE_MASK);
    }

    /// <summary>
    /// Returns -1 unless the type field is Obstacle.
    /// </summary>
    private int GetObstacleIndex(int index)
    {
        if (GetTypeIndex(index) == Type.Obstacle)
        {
            int mask = worldMap[index];
            mask >>= OBSTACLE_SHIFT;
            return mask & OBSTACLE_MASK;
        }
        return -1;
    }

    /// <summary>
    /// Reads the rotation field whatever the type is.
    /// </summary>
    private int GetAngleIndex(int index)
    {
        int mask = worldMap[index];
        mask >>= ANGLE_SHIFT;
        return mask & ANGLE_MASK;
    }

    /// <summary>
    /// Encodes the scene. Each tile sets its cell to the flag plus its prefab index, found by
    /// matching names against landscapePrefabs, and cells with no tile stay 0.
    /// </summary>
    public int[] GetMap()
    {
        int[] wMap = new int[world.cols * world.rows];

        WorldBlock[] worldTitles = WorldBlock.FindAll<WorldBlock>();

        foreach (WorldBlock worldTitle in worldTitles)
        {
            for (int j = 0; j < landscapePrefabs.Length; j++)
            {
                if (landscapePrefabs[j].name == worldTitle.name)
                {
                    int mask = FLAG_MASK + (j << TILE_SHIFT);
                    wMap[worldTitle.location.GetIndex(world.cols)] = mask;
                    break;
                }
            }
        }

        // Obstacles run after tiles because tiles assign with = while obstacles add with +=, so
        // the tile bits already in the cell survive.
        Obstacle[] obstacles = Obstacle.FindAll();

        foreach (Obstacle obstacle in obstacles)
        {
            // There is no break here, so each prefab with a matching name adds its bits again.
            for (int j = 0; j < obstaclePrefabs.Length; j++)
            {
                if (obstaclePrefabs[j].name == obstacle.name)
                {
                    int mask = ((int) Type.Obstacle << TYPE_SHIFT) + 
                        (j << OBSTACLE_SHIFT) + 
                        (obstacle.angle << ANGLE_SHIFT);
                    wMap[obstacle.location.GetIndex(world.cols)] += mask;
                }
            }
        }

        return wMap;
    }

    /// <summary>
    /// Returns 0 for an unknown name; 0 has no flag bit, so it renders nothing.
    /// </summary>
    public int GetBlockMask(WorldBlock block)
    {
        for (int j = 0; j < landscapePrefabs.Length; j++)
        {
            if (landscapePrefabs[j].name == block.name)
            {
                return FLAG_MASK + (j << TILE_SHIFT);
            }
        }
        return 0;
    }

    /// <summary>
    /// Holds no flag bit; add it to the cell's block mask to form a full cell value. Returns 0 for
    /// an unknown name.
    /// </summary>
    public int GetObstacleMask(Obstacle obstacle)
    {
        for (int j = 0; j < obstaclePrefabs.Length; j++)
        {
            if (obstaclePrefabs[j].name == obstacle.name)
            {
                return ((int) Type.Obstacle << TYPE_SHIFT) + 
                    (j << OBSTACLE_SHIFT) + 
                    (obstacle.angle << ANGLE_SHIFT);
            }
        }
        return 0;
    }

    /// <summary>
    /// Editor rebuild of every cell that has a tile, ignoring fog and visionMap.
    /// </summary>
    [ContextMenu("Build world")]
    private void BuildWorld()
    {
        ClearWorld();

        worldMap = mapProvider.GetMap();

        for (int i = 0; i < worldMap.Length; i++)
        {
            int titleIndex = GetTileIndex(i);
            if (titleIndex >= 0)
            {
                landscapePrefabs[titleIndex].Instantiate(world.GetPosition(i), Quaternion.identity, landscapeRoot);

                int obstacleIndex = GetObstacleIndex(i);
                int angleIndex = GetAngleIndex(i);
                if (obstacleIndex >= 0)
                {
                    obstaclePrefabs[obstacleIndex].Instantiate(world.GetPosition(i), angleIndex, environmentRoot);
                }
            }
        }
    }

    /// <summary>
    /// Destroys child 0 until none remain. DestroyImmediate lowers childCount at once, which the
    /// loop needs, and it works in edit mode.
    /// </summary>
    [ContextMenu("Clear World")]
    private void ClearWorld()
    {
        while (landscapeRoot.childCount > 0)
        {
            DestroyImmediate(landscapeRoot.GetChild(0).gameObject);
        }

        while (environmentRoot.childCount > 0)
        {
            DestroyImmediate(environmentRoot.GetChild(0).gameObject);
        }
    }
}
