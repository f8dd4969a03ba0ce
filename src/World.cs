/*
 * Maps world-space points to cells of a cols by rows grid whose odd rows sit half a UNIT to the
 * left, and maps cells back to centres offset by the object's position. It keeps one element per
 * cell, with a side table for single-cell elements so that moving one clears its old cell. It
 * wraps a Pathfinder whose per-cell weights mark obstacles when negative. Paths are cached by
 * start and end cell, and the whole cache is dropped whenever a weight changes. Sea methods are
 * stubs that treat everything as blocked, and Awake must run before the grid arrays and pathfinder
 * exist.
 */
using UnityEngine;
using System.Collections.Generic;

public class World : AObject
{
    /// <summary>
    /// Horizontal spacing between cell centres in a row; odd rows shift by half of it.
    /// </summary>
    public const float UNIT = 2.0f;
    protected const float DEFAULT_WEIGHT = 1;
    /// <summary>
    /// Negative weight marks a cell impassable; IsObstacle tests for a weight below zero.
    /// </summary>
    protected const float OBSTACLE_WEIGHT = -1;
    protected const float SIZE = 0.25f;

    public const float X_OFFSET = UNIT;
    /// <summary>
    /// Spacing between rows along world z.
    /// </summary>
    public const float Z_OFFSET = 1.732051f;

    public struct Location
    {
        private const char SEPARATOR = ':';

        public int x;
        public int y;

        /// <summary>
        /// Rounds z to the nearest row first, because the row's parity decides the half-unit shift
        /// that x must undo. For cell (3,1) the position is (5, 0, 1.732051), so y = (int)(1 + 0.5)
        /// = 1, then x = (int)((5 + 1) / 2 + 0.5) = 3. The int cast truncates toward zero, so this
        /// rounding holds for non-negative coordinates.
        /// </summary>
        public Location(Vector3 point)
        {
            y = (int) (point.z / Z_OFFSET + 0.5f);
            x = (int) ((point.x + ((y & 1) == 1 ? 1 : 0)) / 2 + 0.5f);
        }

        public Location(int x, int y)
        {
            this.x = x;
            this.y = y;
        }

        /// <summary>
        /// Sentinel for no cell, built anew on each read.
        /// </summary>
        public static Location None
        {
            get { return new Location(-1, -1); }
        }

        /// <summary>
        /// Cell centre relative to the grid origin; odd rows shift left by UNIT / 2.
        /// </summary>
        public Vector3 position
        {
            get { return new Vector3(x * UNIT - ((y & 1) == 1 ? UNIT / 2 : 0), 0, y * Z_OFFSET); }
        }

        /// <summary>
        /// Writes x, then y, joined by the separator, so (3,1) becomes 3:1.
        /// </summary>
        public string Pack()
        {
            return string.Format("{1}{0}{2}", SEPARATOR, x, y);
        }

        /// <summary>
        /// Inverse of Pack. Input that does not split into exactly two parts yields (0,0), not
        /// None, and int.Parse throws on non-numeric parts.
        /// </summary>
        public static Location Parse(string data)
        {
            string[] parts = data.Split(SEPARATOR);
            return parts.Length == 2 ? new Location(int.Parse(parts[0]), int.Parse(parts[1])) : new Location(0, 0);
        }

        public bool Equals(Location value)
        {
            return value.x == x && value.y == y;
        }

        /// <summary>
        /// Bounds check for a square grid of the given size.
        /// </summary>
        public bool Contains(int size)
        {
            return x >= 0 && x < size && y >= 0 && y < size;
        }

        public bool Contains(int cols, int rows)
        {
            return x >= 0 && x < cols && y >= 0 && y < rows;
        }

        /// <summary>
        /// Row-major index, so (3,2) with 10 columns gives 23; it only lands in the grid after a
        /// Contains check.
        /// </summary>
        public int GetIndex(int cols)
        {
            return x + y * cols;
        }

        /// <summary>
        /// Takes the larger of the column and row differences, so (0,0) to (3,1) gives 3.
        /// </summary>
        public int Distance(Location target)
        {
            return Mathf.Max(Mathf.Abs(target.x - x), Mathf.Abs(target.y - y));
        }

        public static Location operator +(Location a, Location b)
        {
            return new Location(a.x + b.x, a.y + b.y);
        }
    }

    /// <summary>
    /// Key of the path cache; lookups rely on the default struct equality of the two points.
    /// </summary>
    public struct PathInfo
    {
        public Pathfinder.Point pointA;
        public Pathfinder.Point pointB;

        public PathInfo(Pathfinder.Point pointA, Pathfinder.Point pointB)
        {
            this.pointA = pointA;
            this.pointB = pointB;
        }
    }

    /// <summary>
    /// World-space paths keyed by start and end cell; SetWeight empties it.
    /// </summary>
    protected Dictionary<PathInfo, List<Vector3>> cache = new Dictionary<PathInfo, List<Vector3>>();

    /// <summary>
    /// Current cell of each single-cell element, so AddElement can clear the old cell when the
    /// element moves.
    /// </summary>
    protected Dictionary<InteractiveElement, Location> elementsCache = new Dictionary<InteractiveElement, Location>();

    /// <summary>
    /// Neighbour offsets for odd rows. These rows sit half a unit left, so their neighbours in the
    /// rows above and below are at x-1 and x. GetBlocksOffset selects this table.
    /// </summary>
    public static readonly Location[] offsetsLeft = {
        new Location(-1, 0),
        new Location(0, 1),
        new Location(1, 0),
        new Location(0, -1),
        new Location(-1, -1),
        new Location(-1, 1)
    };

    /// <summary>
    /// Neighbour offsets for even rows, whose neighbours in the rows above and below are at x and
    /// x+1.
    /// </summary>
    public static readonly Location[] offsetsRight = {
        new Location(-1, 0),
        new Location(0, 1),
        new Location(1, 0),
        new Location(0, -1),
        new Location(1, 1),
        new Location(1, -1)
    };

    private static World worldReference;

    /// <summary>
    /// Caches the first World found. Unity's null check treats a destroyed World as null, so a new
    /// search follows; the result is null if no World exists.
    /// </summary>
    public static World Find()
    {
        if (worldReference == null)
        {
            worldReference = (World)FindObjectOfType(typeof(World));
        }
        return worldReference;
    }

    /// <summary>
    /// Read once in Awake to size the element array and the pathfinder; later changes do not resize
    /// them.
    /// </summary>
    public int cols = 10;
    public int rows = 10;

    public WorldTime worldTime;

    public InteractiveElement[] elements;

    protected Pathfinder pathfinder;

    public static Location[] GetBlocksOffset(Location location)
    {
        return (location.y & 1) == 1 ? offsetsLeft : offsetsRight;
    }

    private void Awake()
    {
        elements = new InteractiveElement[cols * rows];
        pathfinder = new Pathfinder(cols, rows, 1.0f);
    }

    /// <summary>
    /// Converts both points to cells relative to this world's position, then returns the cached
    /// list if there is one. The key holds only the two cells, so a later call with a different
    /// avoidObstacle gets the list cached first. A null result from the pathfinder is stored as an
    /// empty list. The returned list is the cached instance, so changing it changes later results.
    /// </summary>
    public virtual List<Vector3> GetPath(Vector3 pointA, Vector3 pointB, bool avoidObstacle = true)
    {
        Pathfinder.Point startPoint = GetPoint(pointA);
        Pathfinder.Point endPoint = GetPoint(pointB);

        PathInfo pathInfo = new PathInfo(startPoint, endPoint);
        if (cache.ContainsKey(pathInfo))
        {
            return cache[pathInfo];
        }

        List<Vector3> path = new List<Vector3>();

        List<Pathfinder.Point> points = pathfinder.GetPath(startPoint, endPoint, avoidObstacle);
        if (points != null)
        {
            for (int i = 0; i < points.Count; i++)
            {
                Pathfinder.Point point = points[i];
                // Each grid point becomes its cell centre in world space, including the world's
                // position.
                path.Add(GetPoint(point.x, point.y));
            }
        }

        cache.Add(pathInfo, path);

        return path;
    }

    protected List<Vector3> GetFromCache(PathInfo pathInfo)
    {
        return cache.ContainsKey(pathInfo) ? cache[pathInfo] : null;
    }

    /// <summary>
    /// Dictionary.Add throws if the key is already cached.
    /// </summary>
    protected void AddToCache(PathInfo pathInfo, List<Vector3> path)
    {
        cache.Add(pathInfo, path);
    }

    /// <summary>
    /// The base world has no sea: the path is empty, sea weights are ignored, and every point
    /// counts as a sea obstacle.
    /// </summary>
    public virtual List<Vector3> GetSeaPath(Vector3 pointA, Vector3 pointB)
    {
        return new List<Vector3>();
    }

    /// <summary>
    /// Ignored until Awake has created the pathfinder. Any weight change can alter any path, so the
    /// whole cache is cleared.
    /// </summary>
    public void SetWeight(Vector3 point, float value = DEFAULT_WEIGHT)
    {
        if (pathfinder != null)
        {
            pathfinder.SetWeight(GetPoint(point), value);
            cache.Clear();
        }
    }

    public virtual void SetSeaWeight(Vector3 point, float value = DEFAULT_WEIGHT)
    {
        // Do nothing
    }

    public void SetObstacle(Vector3 point)
    {
        SetWeight(point, OBSTACLE_WEIGHT);
    }

    public virtual void SetSeaObstacle(Vector3 point)
    {
        // Do nothing
    }

    public bool IsObstacle(Vector3 point)
    {
        return GetWeight(point) < 0;
    }

    public virtual bool IsSeaObstacle(Vector3 point)
    {
        return true;
    }

    /// <summary>
    /// Before Awake this reports the obstacle weight, so every point counts as blocked.
    /// </summary>
    public float GetWeight(Vector3 point)
    {
        return pathfinder != null ? pathfinder.GetWeight(GetPoint(point)) : OBSTACLE_WEIGHT;
    }

    public virtual float GetSeaWeight(Vector3 point)
    {
        return OBSTACLE_WEIGHT;
    }

    public Vector3 GetPoint(int x, int y)
    {
        // Same layout as Location.position, plus the world's position.
        return position + new Vector3(x * UNIT - ((y & 1) == 1 ? UNIT / 2 : 0), 0, y * Z_OFFSET);
    }

    public virtual Setting GetSetting(Vector3 point)
    {
        return Setting.Sea;
    }

    /// <summary>
    /// Unlike GetLocationInWorld, this does not offset the point by the world's position. Points
    /// outside the grid return null.
    /// </summary>
    public virtual InteractiveElement GetElement(Vector3 point)
    {
        Location location = new Location(point);
        return location.Contains(cols, rows) ? elements[location.GetIndex(cols)] : null;
    }

    /// <summary>
    /// Multi-location elements are written to the cell with no bounds check and no entry in
    /// elementsCache, so RemoveElement and later moves never clear those cells.
    /// </summary>
    public virtual void AddElement(InteractiveElement element, Vector3 point, bool multiLocation = false)
    {
        Location location = new Location(point);
        if (multiLocation)
        {
            elements[location.GetIndex(cols)] = element;
        }
        else if (elementsCache.ContainsKey(element))
        {
            // For an element already tracked, an unchanged location does nothing; otherwise the
            // old cell is emptied first.
            if (location.Equals(elementsCache[element]))
            {
                return;
            }
            elements[elementsCache[element].GetIndex(cols)] = null;
            if (location.Contains(cols, rows))
            {
                elements[location.GetIndex(cols)] = element;
                elementsCache[element] = location;
            }
            else
            {
                // Moved off the grid: the element stays untracked until it is added again inside
                // the grid.
                elementsCache.Remove(element);
            }
        }
        else if (location.Contains(cols, rows))
        {
            // First placement inside the grid starts tracking; an untracked element outside the
            // grid is ignored.
            elementsCache.Add(element, location);
            elements[location.GetIndex(cols)] = element;
        }
    }

    /// <summary>
    /// Only tracked single-cell elements are cleared; unknown elements are ignored.
    /// </summary>
    public void RemoveElement(InteractiveElement element)
    {
        if (elementsCache.ContainsKey(element))
        {
            Location location = elementsCache[element];
            elements[location.GetIndex(cols)] = null;
            elementsCache.Remove(element);
        }
    }

    /// <summary>
    /// Takes the point relative to the world's position and rounds it to its cell.
    /// </summary>
    public Location GetLocationInWorld(Vector3 point)
    {
        return new Location(point - position);
    }

    public Location GetLocationInWorld(int blockIndex)
    {
        // Inverse of GetIndex, so with 10 columns index 23 gives (3,2).
        return new Location(blockIndex % cols, blockIndex / cols);
    }

    /// <summary>
    /// Snaps a point to the centre of its cell.
    /// </summary>
    public Vector3 GetPosition(Vector3 point)
    {
        return GetPosition(GetLocationInWorld(point));
    }

    public Vector3 GetPosition(Location location)
    {
        return position + location.position;
    }

    public Vector3 GetPosition(int blockIndex)
    {
        return position + new Location(blockIndex % cols, blockIndex / cols).position;
    }

    protected Pathfinder.Point GetPoint(Vector3 point)
    {
        Location location = GetLocationInWorld(point);
        return new Pathfinder.Point(location.x, location.y);
    }

    /// <summary>
    /// Draws a blue wire box around the grid area in the editor.
    /// </summary>
    private void OnDrawGizmos()
    {
        Vector3 size = new Vector3(cols * 2 + 1, 0, rows * Z_OFFSET + Z_OFFSET / 3.0f);
        Gizmos.color = Color.blue;
        Gizmos.DrawWireCube(position + size / 2 + Vector3.left * 2 + Vector3.back * Z_OFFSET * (2.0f / 3.0f), size);
    }
}
