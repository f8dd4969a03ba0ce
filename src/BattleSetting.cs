/*
 * Battlefield layout that, when initialised, shows itself and places a random number of obstacle
 * prefabs on distinct points. In the editor, while selected, it snaps those points to world block
 * positions and marks them with spheres.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class BattleSetting : AObject {

    public int maxObstacles = 2;

    public Obstacle[] obstacles;

    public Transform[] points;

    private World worldReference;

    /// <summary>
    /// Looked up once and cached; only the gizmo drawing uses it.
    /// </summary>
    protected World world {
        get {
            if (worldReference == null) {
                worldReference = World.Find();
            }

            return worldReference;
        }
    }

    public virtual void Init() {
        show = true;

        if (maxObstacles > 0) {
            // The integer Random.Range excludes its upper bound, so maxObstacles 2 yields 0, 1 or
            // 2 obstacles.
            int count = UnityEngine.Random.Range(0, maxObstacles + 1);
            if (count > 0) {
                var obstaclePool = new List<Obstacle>(obstacles);
                var pointPool = new List<Transform>(points);

                for (int i = 0; i < count; i++) {

                    // Each chosen obstacle and point leaves its pool so none is used twice; both
                    // arrays need at least count entries.
                    Obstacle obstacle = obstaclePool[UnityEngine.Random.Range(0, obstaclePool.Count)];
                    obstaclePool.Remove(obstacle);

                    Transform point = pointPool[UnityEngine.Random.Range(0, pointPool.Count)];
                    pointPool.Remove(point);

                    obstacle.Instantiate(point.position, point.rotation, goTransform);

                }

            }
        }

        

    }

    private void OnDrawGizmosSelected() {
        if (world != null) {
            for (int i = 0; i < points.Length; i++) {
                if (points[i] != null) {
                    // This rewrites each point's position onto its world location's position, so
                    // selecting the object moves the points.
                    points[i].position = world.GetPosition(world.GetLocationInWorld(points[i].position));
                    Gizmos.color = Color.yellow;
                    Gizmos.DrawSphere(points[i].position, 0.25f);
                }
            }
        }
    }
}
