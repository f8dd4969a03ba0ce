/*
 * Builds a continent map from a world builder and keeps two pathfinders over the same grid. Cells
 * that hold a block become walkable on the land map and obstacles on the sea map. Setting lookups
 * read a per-cell array filled once in Awake. The sea methods route, weight and test cells on the
 * second pathfinder, and the gizmos draw whichever map is selected.
 */
using UnityEngine;
using System.Collections.Generic;

public class ContinentsWorld : World
{
    public bool showSeaMap;
    public WorldBuilder worldBuilder;

    Setting[] settings;
    Pathfinder seaPathfinder;

    void Awake()
    {
        elements = new InteractiveElement[cols * rows];
        settings = new Setting[cols * rows];

        // The land and sea pathfinders are created with -1 and 1 as their third argument.
        pathfinder = new Pathfinder(cols, rows, -1);

        seaPathfinder = new Pathfinder(cols, rows, 1);

        // The map must load before the loop below asks the builder for blocks.
        worldBuilder.LoadMap();

        for (int i = 0; i < settings.Length; i++)
        {
            WorldBlock block = worldBuilder.GetWorldBlock(i);
            // Cells with no block keep the default setting and both initial pathfinder weights.
            if (block != null)
            {
                settings[i] = block.setting;

                Vector3 pos = GetPosition(i);
                SetWeight(pos, 1);
                seaPathfinder.SetWeight(GetPoint(pos), -1);
            }
        }
    }

    public override Setting GetSetting(Vector3 point)
    {
        World.Location l = new Location(point);
        // Any point outside the grid counts as sea.
        return (l.Contains(cols, rows)) ? settings[l.GetIndex(cols)] : Setting.Sea;
    }

    public override List<Vector3> GetSeaPath(Vector3 pointA, Vector3 pointB)
    {
        Pathfinder.Point a = GetPoint(pointA);
        Pathfinder.Point b = GetPoint(pointB);

        List<Vector3> result = new List<Vector3>();

        List<Pathfinder.Point> list = seaPathfinder.GetPath(a, b, true);
        // A null path yields an empty list, so callers always get a list back.
        if (list != null)
        {
            for (int i = 0; i < list.Count; i++)
            {
                Pathfinder.Point p = list[i];
                // Grid points are converted back to world positions for the caller.
                result.Add(GetPoint(p.x, p.y));
            }
        }

        return result;
    }

    public override void SetSeaObstacle(Vector3 point)
    {
        SetSeaWeight(point, -1);
    }


    public override void SetSeaWeight(Vector3 point, float value)
    {
        if(seaPathfinder != null)
        {
            seaPathfinder.SetWeight(GetPoint(point), value);
            // The inherited cache is cleared so nothing computed under the old weights is reused.
            cache.Clear();
        }
    }

    public override float GetSeaWeight(Vector3 point)
    {
        // Before Awake creates the sea pathfinder, every point reports -1, so IsSeaObstacle
        // returns true.
        return seaPathfinder != null ? seaPathfinder.GetWeight(GetPoint(point)) : -1;
    }

    public override bool IsSeaObstacle(Vector3 point)
    {
        return GetSeaWeight(point) < 0;
    }

    [ContextMenu("Show-Hide Children")]
    void ShowHideChildren()
    {
        foreach (Transform childTransform in transform)
        {
            // Each direct child flips from its own current active state, so mixed states stay
            // mixed.
            childTransform.gameObject.SetActiveRecursively(!childTransform.gameObject.active);
        }
    }

    void OnDrawGizmosSelected()
    {
        // The sea map is drawn only when requested; otherwise the land map is drawn, or plain
        // green cells if no pathfinder exists.
        if(showSeaMap && seaPathfinder != null)
        {
            for (int j = 0; j < cols; j++)
            {
                for (int i = 0; i < rows; i++)
                {
                    Gizmos.color = (seaPathfinder.GetWeight(new Pathfinder.Point(j, i)) > 0) ? Color.green : Color.red;
                    Gizmos.DrawCube(GetPoint(j, i), Vector3.one * SIZE);
                }
            }
        }
        else if (pathfinder != null)
        {
            for (int j = 0; j < cols; j++)
            {
                for (int i = 0; i < rows; i++)
                {
                    Gizmos.color = (pathfinder.GetWeight(new Pathfinder.Point(j, i)) > 0) ? Color.green : Color.red;
                    Gizmos.DrawCube(GetPoint(j, i), Vector3.one * SIZE);
                }
            }
        }
        else
        {
            Gizmos.color = Color.green;
            for (int j = 0; j < cols; j++)
            {
                for (int i = 0; i < rows; i++)
                {
                    Gizmos.DrawCube(GetPoint(j, i), Vector3.one * SIZE);
                }
            }
        }

    }
}
