// A plain stand-in for the Unity engine (not Unity): renderers, materials, meshes, textures and cameras
// hold their state; nothing is drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Renderer : Component
	{
		[NonSerialized] private Material instance;
		public bool enabled = true;
		public Material sharedMaterial;

		public bool isVisible { get { return enabled && gameObject.activeInHierarchy; } }

		public Material material
		{
			get
			{
				if (instance == null || instance != sharedMaterial)
					sharedMaterial = instance = sharedMaterial == null ? new Material() : new Material(sharedMaterial);
				return instance;
			}
			set { sharedMaterial = instance = value; }
		}
	}

	public class MeshRenderer : Renderer { }

	public class Material : Object
	{
		private readonly Dictionary<string, object> properties = new Dictionary<string, object>();

		public Color color = Color.white;
		public Texture mainTexture;

		public Material() { }
		public Material(Material source)
		{
			name = source.name;
			color = source.color;
			mainTexture = source.mainTexture;
			properties = new Dictionary<string, object>(source.properties);
		}

		public void SetFloat(string property, float value) { properties[property] = value; }
		public void SetTexture(string property, Texture texture) { properties[property] = texture; }
		public void SetTextureOffset(string property, Vector2 offset) { properties[property + ".offset"] = offset; }
		public Texture GetTexture(string property) { return properties.TryGetValue(property, out object v) ? (Texture)v : null; }
		public void SetTextureScale(string property, Vector2 scale) { properties[property + ".scale"] = scale; }

		internal override Object CloneData() { return new Material(this); }
	}

	public class Mesh : Object
	{
		public Vector3[] vertices = new Vector3[0];
		public Vector2[] uv = new Vector2[0];
		public int[] triangles = new int[0];
		public Color[] colors = new Color[0];
		public Vector3[] normals = new Vector3[0];

		/// <summary>
		/// Every normal becomes Vector3.back whatever the triangles are; Unity computes normals
		/// from the triangles.
		/// </summary>
		public void RecalculateNormals() { normals = new Vector3[vertices.Length]; for (int i = 0; i < normals.Length; i++) normals[i] = Vector3.back; }
		/// <summary>
		/// Empty here; Unity recomputes the mesh bounds from the vertices.
		/// </summary>
		public void RecalculateBounds() { }

		internal override Object CloneData()
		{
			Mesh copy = (Mesh)MemberwiseClone();
			copy.vertices = (Vector3[])vertices.Clone(); copy.uv = (Vector2[])uv.Clone(); copy.triangles = (int[])triangles.Clone();
			copy.colors = (Color[])colors.Clone(); copy.normals = (Vector3[])normals.Clone();
			return copy;
		}
	}

	public class MeshFilter : Component
	{
		[NonSerialized] private Mesh instance;
		public Mesh sharedMesh;

		public Mesh mesh
		{
			get
			{
				if (instance == null || instance != sharedMesh)
				{
					instance = sharedMesh == null ? new Mesh() : (Mesh)Instantiate(sharedMesh);
					sharedMesh = instance;
				}
				return instance;
			}
			set { sharedMesh = instance = value; }
		}
	}

	public enum TextureFormat { Alpha8 = 1 }

	public class Texture : Object
	{
		public virtual int width { get; set; }
		public virtual int height { get; set; }
	}

	public class Texture2D : Texture
	{
		private readonly Color[] pixels;

		public Texture2D(int width, int height, TextureFormat format, bool mipmap)
		{
			this.width = width; this.height = height;
			pixels = new Color[width * height];
		}

		/// <summary>
		/// Indexes the array directly, so coordinates out of range throw here; Unity clamps or
		/// repeats them according to the wrap mode.
		/// </summary>
		public Color GetPixel(int x, int y) { return pixels[y * width + x]; }
		public void SetPixels(Color[] colors) { colors.CopyTo(pixels, 0); }
		public void Apply() { }
	}

	public class RenderTexture : Texture
	{
	}

	public class TextAsset : Object
	{
		public TextAsset(string text) { this.text = text; }
		public string text { get; private set; }
	}

	public class Camera : Behaviour
	{
		public bool orthographic;
		public float orthographicSize = 5f;
		public float fieldOfView = 60f;
		public int cullingMask = -1;
		public RenderTexture targetTexture;

		public static Camera main
		{
			get
			{
				foreach (Camera c in Engine.ActiveComponents(typeof(Camera)))
					if (c.enabled && c.gameObject.tag == "MainCamera") return c;
				return null;
			}
		}

		public float aspect { get { return (float)Screen.width / Screen.height; } }

		public void Render() { }

		public Ray ScreenPointToRay(Vector3 position)
		{
			float nx = position.x / Screen.width * 2f - 1f, ny = position.y / Screen.height * 2f - 1f;
			Transform t = transform;
			if (orthographic)
				return new Ray(t.position + t.right * (nx * orthographicSize * aspect) + t.up * (ny * orthographicSize), t.forward);
			float tan = Mathf.Tan(fieldOfView * Mathf.Deg2Rad / 2f);
			return new Ray(t.position, t.forward + t.right * (nx * tan * aspect) + t.up * (ny * tan));
		}

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Transform t = transform;
			Vector3 d = position - t.position;
			float x = Vector3.Dot(d, t.right), y = Vector3.Dot(d, t.up), z = Vector3.Dot(d, t.forward);
			float sx, sy;
			if (orthographic) { sx = x / (orthographicSize * aspect); sy = y / orthographicSize; }
			else { float tan = Mathf.Tan(fieldOfView * Mathf.Deg2Rad / 2f); sx = x / (z * tan * aspect); sy = y / (z * tan); }
			return new Vector3((sx + 1f) / 2f * Screen.width, (sy + 1f) / 2f * Screen.height, z);
		}
	}
}
