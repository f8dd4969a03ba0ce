/*
 * Finds routes on a rectangular grid of hexes whose costs live in flat row-major arrays, with
 * negative weights marking hexes that searches can be told to avoid. GetPath runs a best-first
 * search that keeps expanding the open node with the lowest accumulated weight plus Manhattan
 * distance to the target, and it reuses one Node per cell across searches. Neighbours come from
 * row-parity offset tables shared by GetNodesAround and GetPointsAround. GetDistance sums hex
 * weights along a GetPath route, and GetPath calls GetDistance in turn to pick a substitute target
 * when the requested one is impassable.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Поиск пути в гексовой системе координат
/// </summary>
public class Pathfinder {
    private const int ELEMENTS = 64*64;
    private int rows;
    private int cols;
    /// <summary>
    /// Movement cost per cell, indexed through GetIndex, with a negative value marking a blocked
    /// cell.
    /// </summary>
    private float[] weights;
    /// <summary>
    /// One Node per cell, shared by every search; GetPath overwrites weight and parent as it
    /// reaches each node, so nothing from an earlier search is relied on.
    /// </summary>
    private Node[] nodes;

    public Pathfinder(int cols, int rows, float defaultWeight = 1f) {
        this.rows = rows;
        this.cols = cols;
        int count = cols * rows;
        weights = new float[count];
        nodes = new Node[count];
        for (int x = 0; x < cols; x++) {
            for (int y = 0; y < rows; y++) {
                int index = GetIndex(x, y);
                this.weights[index] = defaultWeight;
                this.nodes[index] = new Node(new Point(x,y), 0, null);
            }
        }
    }

    public struct Point {
        public int x, y;

        public Point (int x, int y) {
            this.x = x;
            this.y = y;
        }

        /// <summary>
        /// The float values are cast, which truncates toward zero, so (1.9, -0.5) becomes (1, 0).
        /// </summary>
        public Point (float x, float y) : this((int)x, (int)y) {

        }

        public bool Equals (Point point) {
            return point.x == x && point.y == y;
        }

        /// <summary>
        /// This is the Manhattan distance, which ignores hex geometry: (1,2) to (4,0) gives 3 + 2 =
        /// 5.
        /// </summary>
        public static int Distance(Point pointA, Point pointB) {
            var delta = pointB - pointA;
            return Mathf.Abs(delta.x) + Mathf.Abs(delta.y);
        }

        public override string ToString() {
            return string.Format("[Point({0}x{1})]",x,y);
        }

        public static Point operator +(Point pointA, Point pointB) {
            return new Point(pointA.x + pointB.x, pointA.y + pointB.y);
        }

        public static Point operator -(Point pointA, Point pointB) {
            return new Point(pointA.x - pointB.x, pointA.y - pointB.y);
        }
    }

    public class Node {
        public Point point;
        /// <summary>
        /// During a search this is the accumulated cost to reach the cell, and the parent links
        /// lead back toward the start.
        /// </summary>
        public float weight;
        public Node parent;

        public Node(Point point, float weight, Node parent) {
            this.point = point;
            this.weight = weight;
            this.parent = parent;
        }
    }

    /// <summary>
    /// Смещения гекса. Для четных и нечетных рядов разные смещения.
    /// </summary>
    private readonly Point[] offsetsLeft = {
        new Point(-1,  0),
        new Point( 0,  1),
        new Point( 1,  0),
        new Point( 0, -1),
        new Point(-1, -1),
        new Point(-1,  1)
    };
    /// <summary>
    /// Even rows use these offsets, with diagonal neighbours at x+1; odd rows use offsetsLeft, with
    /// diagonals at x-1. For (2,3), an odd row, the neighbours are (1,3), (2,4), (3,3), (2,2),
    /// (1,2) and (1,4).
    /// </summary>
    private readonly Point[] offsetsRight = {
        new Point(-1,  0),
        new Point( 0,  1),
        new Point( 1,  0),
        new Point( 0, -1),
        new Point( 1,  1),
        new Point( 1, -1)
    };

    /// <summary>
    /// Содержит ли поверхность заданную координату
    /// </summary>
    public bool Contains(Point point) {
        return point.x >= 0 && point.y >= 0 && point.x < cols && point.y < rows;
    }

    /// <summary>
    /// Установить вес гекса (стоимость обхода). Отрицательные веса - непроходимые гексы, 0 - особая стоимость обхода. Вес по умолчанию - 1.0
    /// </summary>
    public void SetWeight(Point point, float weight) {
        if (Contains(point)) {
            weights[GetIndex(point.x, point.y)] = weight;
        }
    }

    public void IncreaseWeight(Point point, float weight) {
        if (Contains(point)) {
            weights[GetIndex(point.x, point.y)] += weight;
        }
    }

    public void DecreaseWeight(Point point, float weight) {
        if (Contains(point)) {
            // A decrease past zero makes the hex impassable.
            weights[GetIndex(point.x, point.y)] -= weight;
        }
    }

    /// <summary>
    /// Получить текущий вес гекса. Для координат, выходящих за границы поверхности, возвращает -1.
    /// </summary>
    public float GetWeight(Point point) {
        // The -1 for points outside the grid means callers treat them like blocked hexes.
        return Contains(point) ? weights[GetIndex(point.x, point.y)] : -1;
    }

    private int GetIndex(int x, int y) {
        // The index is row-major: with 10 columns, (3,2) maps to 23.
        return x + y * cols;
    }

    /// <summary>
    /// These fast variants skip the bounds check, so callers must pass a point inside the grid.
    /// </summary>
    private float GetWeightFast(int x, int y) {
        return weights[GetIndex(x, y)];
    }

    private float GetWeightFast(Point point) {
        return weights[GetIndex(point.x, point.y)];
    }

    private Node GetNodeByPoint(Point point) {
        return nodes[GetIndex(point.x, point.y)];
    }

    private List<Node> GetNodesAround(Point point, bool avoidObstacle = true) {
        var result = new List<Node>();
        if (Contains(point)) {
            var offsets =(point.y & 1) == 1 ? offsetsLeft : offsetsRight;
            for (int i = 0; i < offsets.Length; i++) {
                var temp = point + offsets[i];
                if (Contains(temp)) {
                    // With avoidObstacle false, blocked neighbours are included too.
                    if (!avoidObstacle || GetWeightFast(temp) >= 0) {
                        result.Add(GetNodeByPoint(temp));
                    }
                }
            }
        }
        return result;
    }

    /// <summary>
    /// Получить доступные гексы возле
    /// </summary>
    public List<Point> GetPointsAround (Point point, bool avoidObstacle = true) {
        var result = new List<Point>();
        if (Contains(point)) {
            var offsets =(point.y & 1) == 1 ? offsetsLeft : offsetsRight;
            for (int i = 0; i < offsets.Length; i++) {
                var temp = point + offsets[i];
                if (Contains(temp)) {
                    if (!avoidObstacle || GetWeightFast(temp) >= 0) {
                        result.Add(temp);
                    }
                }
            }
        }
        return result;
    }

    /// <summary>
    /// Построить путь
    /// </summary>
    public List<Point> GetPath (Point from, Point to, bool avoidObstacle = true) {

        if (Contains(from) && Contains(to)) {

            // проверяем веса. Если вес конечной ноды отрицательный (непроходимый гекс),
            // то выбираем соседний гекс, ближайший к заданной ноде
            if (GetWeight(to) < 0) {
                // When the target is blocked, the search switches to its passable neighbour that
                // is cheapest to reach from the start, or to the start itself if the start borders
                // the target. Each candidate costs a full nested search through GetDistance.
                // Candidates have non-negative weights, so that nested GetPath never re-enters
                // this branch.
                var temp = to;
                var points = GetPointsAround(to, false);
                var distance = float.PositiveInfinity;
                for (int i = 0; i < points.Count; i++) {
                    var p = points[i];
                    if (p.Equals(from)) {
                        temp = p;
                        break;
                    }
                    if (GetWeightFast(p) < 0) {
                        continue;
                    }
                    float d = GetDistance(from, p);
                    if (d < distance) {
                        distance = d;
                        temp = p;
                    }
                }
                // If temp still equals to, the blocked target has no passable neighbour, and the
                // method returns an empty path rather than null.
                if (temp.Equals(to)) {
                    return new List<Point>();
                }
                to = temp;
            }

            var visited = new HashSet<Node>();
            var visiting = new List<Node>();

            Node node = GetNodeByPoint(from);
            // The start's cost begins at its own weight. Its parent is cleared so that walking
            // back along the path stops here.
            node.weight = GetWeightFast(from);
            node.parent = null;
            visiting.Add(node);
            while (visiting.Count > 0) {
                // This picks the open node with the smallest weight plus Manhattan distance to the
                // target, and a tie keeps the earlier node in the list. The scan is linear over
                // the open list on every step.
                float distance = float.MaxValue;
                for (int i = 0; i < visiting.Count; i++) {
                    var n = visiting[i];
                    var dist = Point.Distance(n.point, to) + n.weight;
                    if (dist < distance) {
                        distance = dist;
                        node = n;
                    }
                }

                if (node != null) {
                    // The path is built by following parents from the target, so it runs from to
                    // back to from, with both ends included.
                    if (node.point.Equals(to)) {
                        var path = new List<Point>();
                        while (node != null) {
                            path.Add(node.point);
                            node = node.parent;
                        }
                        return path;
                    } else {
                        visited.Add(node);
                        visiting.Remove(node);
                        var nodes = GetNodesAround(node.point, avoidObstacle);
                        for (int j = 0; j < nodes.Count; j++) {
                            var current = nodes[j];
                            if (!visited.Contains(current)) {
                                if (visiting.Contains(current)) {
                                    // A neighbour's cost is the predecessor's accumulated weight
                                    // plus the predecessor's own hex weight. Each step is
                                    // therefore charged for the hex being left.
                                    var w = node.weight + GetWeightFast(node.point);
                                    if (current.weight > w) {
                                        current.weight = w;
                                        current.parent = node;
                                    }
                                } else {
                                    // Without obstacle avoidance every first step into a cell
                                    // costs 1, whatever the hex weights are.
                                    current.weight = node.weight + (avoidObstacle ? GetWeightFast(node.point) : 1);
                                    current.parent = node;
                                    visiting.Add(current);
                                }
                            }
                        }
                    }
                }
            }
        }
        // The result is null when either endpoint is off the grid or when the open list empties
        // before the target is reached.
        return null;
    }

    /// <summary>
    /// Получить расстояние. Для недостижимых координат возвращает float.PositiveInfinity
    /// </summary>
    public float GetDistance (Point pointA, Point pointB) {
        var path = GetPath(pointA, pointB);
        if (path != null && path.Count > 0) {
            var distance = 0f;
            for (int i = 0; i < path.Count; i++) {
                // Every hex on the route counts, the endpoints included, so a three-hex route over
                // weight-1 hexes gives 3.
                distance += GetWeightFast(path[i]);
            }
            return distance;
        }
        return float.PositiveInfinity;
    }

    /// <summary>
    /// This ignores weights and hex geometry and compares the squared Euclidean offset with range
    /// squared: dx 3, dy 4 and range 5 give 25 &lt;= 25, which is true.
    /// </summary>
    public static bool IsDistanceLow (Point pointA, Point pointB, int range) {
        int dx = pointA.x - pointB.x;
        int dy = pointA.y - pointB.y;
        return (dx*dx + dy*dy) <= range*range;
    }
}
