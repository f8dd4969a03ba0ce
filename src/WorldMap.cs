/*
 * Builds a minimap from small tile objects, one per grid cell, created only as the fog of war
 * reveals cells. It hooks FogOfWar events in Awake. It renders every visible cell when vision is
 * first set up, and on each update it renders the changed cells plus their neighbours. Each cell
 * is rendered at most once, using the obstacle's map tile when the cell has an obstacle and the
 * landscape block's tile otherwise. The map image comes from rendering renderCamera on demand into
 * its target texture.
 */
using System.Collections.Generic;

using UnityEngine;

public class WorldMap : AObject
{
    private static WorldMap worldMapReference;

    public static WorldMap Find()
    {
        if (worldMapReference == null)
        {
            worldMapReference = (WorldMap)FindObjectOfType(typeof(WorldMap));
        }
        return worldMapReference;
    }

    public Texture mapTaxture
    {
        get { return renderCamera.targetTexture; }
    }

    public Camera renderCamera;

    private bool[] map;

    private WorldBuilder worldBuilder;
    private World world;

    /// <summary>
    /// WorldBuilder and FogOfWar must exist when this runs; the rendered-cell flags are sized from
    /// the World's grid.
    /// </summary>
    private void Awake()
    {
        worldBuilder = WorldBuilder.Find();
        world = worldBuilder.world;

        FogOfWar fogOfWar = FogOfWar.Find();
        fogOfWar.onVisionInited += OnVisionInited;
        fogOfWar.onVisionUpdated += OnVisionUpdated;

        map = new bool[world.cols * world.rows];
    }

    private void OnVisionInited(FogOfWar fogOfWar)
    {
        for (int i = 0; i < fogOfWar.map.Length; i++)
        {
            if (fogOfWar.IsExtVisible(i))
            {
                RenderBlock(i);
            }
        }
    }

    /// <summary>
    /// Neighbours come from GetBlocksOffset, so odd and even rows use their own offsets; neighbours
    /// outside the grid are skipped.
    /// </summary>
    private void OnVisionUpdated(FogOfWar fogOfWar, List<int> updates)
    {
        for (int i = 0; i < updates.Count; i++)
        {
            int index = updates[i];

            RenderBlock(index);

            World.Location location = world.GetLocationInWorld(index);
            World.Location[] offsets = World.GetBlocksOffset(location);
            for (int j = 0; j < offsets.Length; j++)
            {
                World.Location test = location + offsets[j];
                if (test.Contains(world.cols, world.rows))
                {
                    RenderBlock(test.GetIndex(world.cols));
                }
            }
        }
    }

    /// <summary>
    /// Reads worldBuilder's map, so WorldBuilder.LoadMap must have run. Obstacle tiles sit 0.5
    /// units above land tiles.
    /// </summary>
    public void RenderBlock(int index)
    {
        if (!map[index])
        {
            Obstacle obstacle = worldBuilder.GetObstacle(index);
            if (obstacle != null)
            {
                GameObject tile = (GameObject)Instantiate(obstacle.worldMapTile, worldBuilder.world.GetPosition(index) + Vector3.up * 0.5f, Quaternion.identity);
                tile.transform.parent = goTransform;
            }
            else
            {
                WorldBlock block = worldBuilder.GetWorldBlock(index);
                if (block != null)
                {
                    GameObject tile = (GameObject)Instantiate(block.worldMapTile, worldBuilder.world.GetPosition(index), Quaternion.identity);
                    tile.transform.parent = goTransform;
                }
            }
            map[index] = true;
        }
    }

    public void RenderWorldMap()
    {
        renderCamera.Render();
    }

    /// <summary>
    /// Editor helper that snaps this object to the centre of its cell.
    /// </summary>
    [ContextMenu("Set location in the World")]
    private void SetWorldLocation()
    {
        World world = World.Find();
        position = world.GetPosition(world.GetLocationInWorld(position));
    }

    /// <summary>
    /// Sets z so that a camera pitched down by its x rotation aims at the pivot's local origin.
    /// Pitch 60 and height 10 give z = -tan(30°) * 10, about -5.77.
    /// </summary>
    [ContextMenu("Correct Camera Location")]
    private void CorrectCameraLocation()
    {
        Transform cameraPivot = renderCamera.transform;
        Vector3 cameraPosition = cameraPivot.localPosition;
        cameraPosition.z = -Mathf.Tan(Mathf.Deg2Rad * (90 - cameraPivot.rotation.eulerAngles.x)) * cameraPosition.y;
        cameraPivot.localPosition = cameraPosition;
    }
}
