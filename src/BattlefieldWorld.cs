/*
 * Keeps a flat, row-major array of blocks for a cols by rows grid and answers spatial queries
 * against it. The editor commands build the array by instantiating one prefab per cell, and clear
 * it by destroying the children. GetBlock maps a position to a cell index in the same layout, and
 * the range queries combine that lookup with inherited weights and pathfinding.
 */
using UnityEngine;
using System.Collections.Generic;

public class BattlefieldWorld : World
{
    public WorldBlock blockPrefab;
    public WorldBlock[] blocks;

    public List<T> GetAvailableBlocksInRange<T>(Vector3 point, int range) where T : WorldBlock
    {
        // Coarse radius for the first pass, derived from the step range; for example, range 2
        // gives 5.
        float distance = 2f * range + 1f;
        // The set gives fast membership tests when the paths are checked below. It keeps the
        // origin block even after the origin is removed from the result list.
        HashSet<T> blocksSet = new HashSet<T>();
        List<T> validBlocks = new List<T>();

        for (int j = 0; j < blocks.Length; j++)
        {
            if (Utils.IsRangeLow(point, blocks[j].position, distance))
            {
                T block = blocks[j] as T;
                // Only blocks of type T with a non-negative weight become candidates.
                if (block != null && GetWeight(block.position) >= 0)
                {
                    blocksSet.Add(block);
                    validBlocks.Add(block);
                }
            }
        }

        // The block under the origin point is never returned as a destination.
        validBlocks.Remove(GetBlock<T>(point));

        for (int j = 0; j < validBlocks.Count; j++)
        {
            T block = validBlocks[j];
            List<Vector3> path = GetPath(point, block.position, true);
            // A path is accepted only if it is non-empty and short enough; with range 2, paths of
            // at most 3 points pass.
            if (path.Count > 0 && path.Count - 2 < range)
            {
                // Every path point except the destination must itself be a candidate block.
                // Otherwise the destination is dropped.
                for (int i = 0; i < path.Count - 1; i++)
                {
                    T p = GetBlock<T>(path[i]);
                    if (!blocksSet.Contains(p))
                    {
                        validBlocks.RemoveAt(j);
                        // The index steps back after RemoveAt so the element shifted into slot j
                        // is not skipped.
                        j--;
                        break;
                    }
                }
            }
            else
            {
                validBlocks.RemoveAt(j);
                j--;
            }
        }

        return validBlocks;
    }

    public virtual List<T> GetBlocksInRange<T>(Vector3 point, float range) where T : WorldBlock
    {
        List<T> list = new List<T>();

        for(int i = 0; i < blocks.Length; i++)
        {
            if(Utils.IsRangeLow(point, blocks[i].position, range))
            {
                T block = blocks[i] as T;
                if (block != null)
                {
                    list.Add(block);
                }
            }
        }

        return list;
    }

    public T GetBlock<T>(Vector3 point) where T : WorldBlock
    {
        Pathfinder.Point p = GetPoint(point);
        // Points outside the grid return null instead of indexing out of bounds.
        if(p.x >= 0 && p.x < cols && p.y >=0 && p.y < rows)
        {
            // Row-major index; with cols 10, cell (3, 2) maps to 23. This matches the layout
            // written by GenerateLandscape.
            return blocks[p.x + p.y * cols] as T;
        }
        return null;
    }

    [ContextMenu("Generate Landscape")]
    public void GenerateLandscape()
    {
        RemoveLandscape();
        blocks = new WorldBlock[cols * rows];

        for (int j = 0; j < cols; j++)
        {
            for (int i = 0; i < rows; i++)
            {
                Vector3 point = GetPoint(j, i);
                WorldBlock block = blockPrefab.Instantiate(point, rotation, goTransform);
                block.Init(j, i);
                // j is the column and i the row, so this index agrees with GetBlock.
                blocks[j + i * cols] = block;
            }
        }
    }

    [ContextMenu("Remove Landscape")]
    public void RemoveLandscape()
    {
        blocks = new WorldBlock[0];
        // DestroyImmediate removes the child at once, so childCount shrinks and the loop ends.
        while (goTransform.childCount > 0)
        {
            DestroyImmediate(goTransform.GetChild(0).gameObject);
        }
    }

    void OnDrawGizmosSelected()
    {
        if (pathfinder != null)
        {
            for (int j = 0; j < cols; j++)
            {
                for (int i = 0; i < rows; i++)
                {
                    // Green marks cells whose weight is positive and red marks the rest. Without a
                    // pathfinder, every cell is drawn green.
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
