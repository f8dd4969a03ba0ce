/*
 * Shapes an eight-vertex plane split into two end caps and a middle along one axis. It keeps size,
 * border, UV rect and axis in serialized fields and writes them into the shared mesh. Setters
 * route through the Update methods. Changing the axis replaces the mesh and then reapplies every
 * stored value.
 */
using UnityEngine;

public class PlaneTreeEditor : MeshEditor {

	public bool verticalSorce = false;
	public Vector2 sizeSource = new Vector2(64, 64);
	public float borderSource = 16f;
	public Rect  uvSource = new Rect(0, 0, 1, 1);

	public override Rect uv {
		get{ return uvSource; }
		set{ UpdateUV(value); }
	}

	public override Vector2 size {
		get{ return sizeSource; }
		set{ UpdateSize(value); }
	}

	public float border {get{ return borderSource; } 
		set{ UpdateBorder(value);} }

	public bool vertical {
		get{ return verticalSorce;}
		set{ verticalSorce = value; ForceRebuildMesh ();}
	}
	
	/// <summary>
	/// Vertex pairs (0,1) to (6,7) run along the axis. The texture is cut into even thirds while
	/// the vertices use the border, so the middle third stretches. V is taken as 1 minus the rect's
	/// y. Example, horizontal with rect (0,0,1,1): u is 0, 0.33, 0.67 and 1, and v is 1 on even
	/// vertices and 0 on odd ones.
	/// </summary>
	void UpdateUV(Rect value){
		uvSource = value;
		if(sharedMesh.uv.Length == 8){
			Vector2[] uv = sharedMesh.uv;
			if(vertical){
				uv[0].y = uv[1].y = 1 - (value.y + value.height); 
				uv[2].y = uv[3].y = 1 - (value.y + value.height - value.height/3f);
				uv[4].y = uv[5].y = 1 - (value.y + value.height - value.height*2/3f);
				uv[6].y = uv[7].y = 1 - (value.y);
				
				uv[0].x = uv[2].x = uv[4].x = uv[6].x = value.x;
				uv[1].x = uv[3].x = uv[5].x = uv[7].x = value.x + value.width;
			}else{
				uv[0].x = uv[1].x = (value.x); 
				uv[2].x = uv[3].x = (value.x + value.width/3f); 
				uv[4].x = uv[5].x = (value.x + value.width*2/3f); 
				uv[6].x = uv[7].x = (value.x + value.width); 
				
				uv[0].y = uv[2].y = uv[4].y = uv[6].y = 1 - (value.y);
				uv[1].y = uv[3].y = uv[5].y = uv[7].y = 1 - (value.y + value.height); 
			}
			sharedMesh.uv = uv; 
		}
	}
	
	/// <summary>
	/// Example, horizontal, size 64x64, border 16: x is -32, -16, 16 and 32, and y is -32 or 32. A
	/// border over half the length makes the inner columns cross.
	/// </summary>
	void UpdateSize(Vector2 value){
		sizeSource = value;
		Vector3[] vertices = sharedMesh.vertices;
		if(vertices.Length == 8){
			if(vertical){
				Vector2 c = value/2;
				vertices[0].y = vertices[1].y = -c.y;
				vertices[2].y = vertices[3].y = -c.y + borderSource;
				vertices[4].y = vertices[5].y = c.y - borderSource;
				vertices[6].y = vertices[7].y = c.y;

				vertices[0].x = vertices[2].x = vertices[4].x = vertices[6].x = -c.x;
				vertices[1].x = vertices[3].x = vertices[5].x = vertices[7].x = c.x;
			}else{
				Vector2 c = value/2;
				vertices[0].x = vertices[1].x = -c.x;
				vertices[2].x = vertices[3].x = -c.x + borderSource;
				vertices[4].x = vertices[5].x = c.x - borderSource;
				vertices[6].x = vertices[7].x = c.x;
				
				vertices[0].y = vertices[2].y = vertices[4].y = vertices[6].y = -c.y;
				vertices[1].y = vertices[3].y = vertices[5].y = vertices[7].y = c.y;
			}
			sharedMesh.vertices = vertices;
			sharedMesh.RecalculateBounds();
		}
	}
	
	void UpdateBorder(float value){
		borderSource = value;
		UpdateSize(sizeSource);
	}
	
	protected override void RebuildMesh(){
		if(meshFilter.sharedMesh == null){
			meshFilter.sharedMesh = MeshBuilder.CreatePlaneTree(vertical);
			UpdateSize(sizeSource);
			UpdateBorder(borderSource);
			UpdateUV(uvSource);
			UpdateAlpha(alphaSource);
		}
	}
	
	void ForceRebuildMesh(){
		meshFilter.sharedMesh = MeshBuilder.CreatePlaneTree(vertical);
		UpdateSize(sizeSource);
		UpdateBorder(borderSource);
		UpdateUV(uvSource);
		UpdateAlpha(alphaSource);
	}
}
