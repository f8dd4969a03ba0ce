/*
 * Editor tool that fills map with values from MapGenerator, using mapSize and roughness. When
 * selected, it draws those values as a grid of cubes shaded from white to black.
 */
using UnityEngine;

public class WorldGenerator : MonoBehaviour
{
    public int cols;

    public int rows;

    public float[] map;

    public int mapSize = 64;
    public float roughness = 1.0f;

    [ContextMenu("Generate")]
    private void Generate()
    {
        MapGenerator mapGenerator = new MapGenerator(mapSize, roughness);
        map = mapGenerator.Generate();
    }

    private void OnDrawGizmosSelected()
    {
        for (int i = 0; i < map.Length; i++)
        {
            // Row-major by mapSize: i = 130 with mapSize 64 gives col 2, row 2. Col runs along z
            // and row along x.
            int col = i / mapSize;
            int row = i - col * mapSize;

            Vector3 position = Vector3.right * row + Vector3.forward * col;
            Gizmos.color = Color.Lerp(Color.white, Color.black, map[i]);
            Gizmos.DrawCube(position, Vector3.one);
        }
    }
}
