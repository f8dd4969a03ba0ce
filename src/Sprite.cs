/*
 * Flat square on the XZ plane, textured from one cell of a 2x2 atlas. The mesh is built by the
 * first SetSize or SetFrame call; after that, those calls change only the vertices or the UVs in
 * place. The renderer is looked up once and cached. visible toggles it, and the material setter
 * assigns the shared material while the getter reads Renderer.material, which Unity hands back as
 * a per-renderer copy. RequireComponent makes AddComponent in Instatiate also add the MeshFilter
 * and MeshRenderer.
 */
using UnityEngine;

[RequireComponent(typeof(MeshFilter))]
[RequireComponent(typeof(MeshRenderer))]

public class Sprite : AObject
{
    public float size;
    public int frame;

    private Mesh mesh = null;
    private Renderer spriteRendererReference = null;

    private Renderer spriteRenderer
    {
        get
        {
            if (spriteRendererReference == null)
            {
               spriteRendererReference = renderer;
            }

            return spriteRendererReference;
        }
    }

    public Material material
    {
        get { return spriteRenderer.material; }
        set { spriteRenderer.sharedMaterial = value; }
    }

    public virtual bool visible
    {
        get { return spriteRenderer.enabled; }
        set { spriteRenderer.enabled = value; }
    }

    public static Sprite Instatiate(Transform parent, float size = 1.0f)
    {
        GameObject go = new GameObject("Sprite");
        Sprite sprite = go.AddComponent<Sprite>();

        sprite.parent = parent;
        sprite.size = size;

        return sprite;
    }

    public void SetFrame(int value)
    {
        if (mesh == null)
        {
            // The first call builds the mesh with the current size and the new frame.
            frame = value;
            mesh = GenerateMesh(Vector3.zero, size, frame, Color.white);
            
            MeshFilter meshFilter = GetComponent<MeshFilter>();
            meshFilter.mesh = mesh;
        }
        else
        {
            // UVs are rewritten only when the frame actually changes.
            if (frame != value)
            {
                frame = value;
                mesh.uv = GetUVs(value);
            }
        }
    }

    public void SetSize(float value)
    {
        size = value;

        if (mesh == null)
        {
            mesh = GenerateMesh(Vector3.zero, size, frame, Color.white);
    
            MeshFilter meshFilter = GetComponent<MeshFilter>();
            meshFilter.mesh = mesh;
        }
        else
        {
            // Later size changes replace only the vertices.
            mesh.vertices = GetVertices(Vector3.zero, size);
        }        
    }

    [ContextMenu("Generate")]
    private void Generate()
    {
        // Clearing mesh makes SetSize build a fresh mesh from the serialized size and frame.
        mesh = null;

        SetSize(size);
        SetFrame(frame);
    }
    
    private Mesh GenerateMesh(Vector3 point, float size, int frame, Color color)
    {        
        Mesh mesh = new Mesh();
        mesh.vertices = GetVertices(point, size);
        mesh.uv = GetUVs(frame);
        mesh.triangles = GetTriangles();
        mesh.colors = GetColors(color);
        
        mesh.RecalculateNormals();

        return mesh;
    }

    /// <summary>
    /// Cell column is offset % 2 and row is offset / 2. Example: offset 3 gives u and v from 0.5 to
    /// 1; offset 2 gives u 0 to 0.5 and v 0.5 to 1. Offsets above 3 give coordinates beyond 1.
    /// </summary>
    private Vector2[] GetUVs(int offset)
    {
        return new Vector2[]
        {
            new Vector2((offset % 2) * 0.5f, (offset / 2) * 0.5f),
            new Vector2((offset % 2) * 0.5f, (offset / 2) * 0.5f + 0.5f),
            new Vector2((offset % 2) * 0.5f + 0.5f, (offset / 2) * 0.5f + 0.5f),
            new Vector2((offset % 2) * 0.5f + 0.5f, (offset / 2) * 0.5f)
        };
    }

    /// <summary>
    /// Square centred on point with side length size, ordered back-left, forward-left,
    /// forward-right, back-right to match the UV order.
    /// </summary>
    private Vector3[] GetVertices(Vector3 point, float size)
    {
        return new Vector3[]{
            point + (Vector3.left + Vector3.back) * size / 2,
            point + (Vector3.left + Vector3.forward) * size / 2,
            point + (Vector3.right + Vector3.forward) * size / 2,
            point + (Vector3.right + Vector3.back) * size / 2
        };
    }

    private Color[] GetColors(Color color, int count = 4)
    {   
        Color[] colors = new Color[count];

        for (int i = 0; i < count; i++)
        {
            colors[i] = color;
        }

        return colors;
    }

    /// <summary>
    /// Two triangles, 0-1-2 and 2-3-0, clockwise when seen from above, so the quad faces +Y.
    /// </summary>
    private int[] GetTriangles(int offset = 0)
    {
        return new int[]
        {
            offset + 0, offset + 1, offset + 2, offset + 2, offset + 3, offset + 0
        };
    }
}
