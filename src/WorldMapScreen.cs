/*
 * Full-map screen that renders the world map, masks fogged areas with a texture and draws a frame
 * around the current view. Start builds a maskSize-square alpha texture, binds it to the
 * material's _FogTex and fixes the world-to-map scale. Each Show recomputes every mask pixel from
 * the fog-of-war grid, then places and clips the frame before showing the layer.
 */
using UnityEngine;

public class WorldMapScreen : ScreenController
{
	#region Fields

	public UIButton doneButton;

	public Renderer mapRenderer;

	public UIView viewPortView;

	public PlaneNineEditor planeNineEditor;

	public int miniMapSize;
	
	public float mapWorldSize;

	public float mapViewSize;

	public int maskSize;

	Texture2D maskTexture;

	Material material;

	WorldMap worldMap;

	FogOfWar fogOfWar;

	World world;

	float miniMapRectSize;

	Color[] colors;

	float scaleRate;

	bool isFocused;

	#endregion

	#region Methods

	void Start()
	{
		worldMap = WorldMap.Find();
		
		fogOfWar = FogOfWar.Find();
		
		world = World.Find();
		
		material = mapRenderer.material;
		
		// Starts fully white so the whole map is masked until Show recomputes it.
		colors = new Color[maskSize * maskSize];

		for (var i = 0; i < colors.Length; i++)
		{
			colors[i] = Color.white;
		}

		maskTexture = new Texture2D(maskSize, maskSize, TextureFormat.Alpha8, false);
		
		maskTexture.SetPixels(colors);
		maskTexture.Apply();

		material.SetTexture("_FogTex", maskTexture);

		doneButton.onClicked += delegate(UIButton button) {
			Close();
		};

		// Map units per world unit; e.g. mapViewSize 256 over mapWorldSize 1024 gives 0.25, and
		// miniMapSize 40 makes the frame round(0.25*40*2) = 20 wide.
		scaleRate = mapViewSize / mapWorldSize;
		
		miniMapRectSize = Mathf.Round(scaleRate * miniMapSize * 2);
	}

	public override void Show()
	{
		worldMap.RenderWorldMap();
		
		var map = fogOfWar.map;
		
		for (var i = 0; i < colors.Length; i++)
		{
			// Pixel i is column i % maskSize and row i / maskSize, passed as world x and z; e.g.
			// with maskSize 64, pixel 130 is (2, 2).
			var xIndex = i % maskSize;
			var zIndex = i / maskSize;

			var location = world.GetLocationInWorld(new Vector3(xIndex, 0, zIndex));

			// Pixels outside the fog grid stay white; inside it, a set fog cell makes the pixel
			// clear.
			if (location.Contains(fogOfWar.cols, fogOfWar.rows))
			{
				var locIndex = location.GetIndex(fogOfWar.cols);
				
				colors[i] = (map[locIndex]) ? Color.clear : Color.white;
			}
			else
			{
				colors[i] = Color.white;
			}
		}
		
		maskTexture.SetPixels(colors);
		maskTexture.Apply();

		UpdateMiniMapRect(fogOfWar.position * scaleRate);

		base.Show();
	}

	void UpdateMiniMapRect(Vector3 point)
	{
		var position = viewPortView.localPosition;
		
		// Map coordinates are centered, running from -mapViewSize/2 to mapViewSize/2, so the
		// scaled position is shifted by half the map size.
		position.x = Mathf.Round(point.x - mapViewSize / 2);
		position.y = Mathf.Round(point.z - mapViewSize / 2);
		
		var size = new Vector2(miniMapRectSize, miniMapRectSize);
		
		// Where the frame crosses an edge, the overhang dx is cut from its size and its center
		// moves dx/2 inward, keeping the inner edge fixed; e.g. view 200, frame 20 at x -105 has
		// left edge -115, so dx 15, center -97.5, width 5.
		if (position.x - miniMapRectSize / 2 < 0 - mapViewSize / 2)
		{
			var dx = Mathf.Abs(position.x - miniMapRectSize / 2) - mapViewSize / 2;

			position.x += dx / 2;
			size.x -= dx;
		}
		else if (position.x + miniMapRectSize / 2 > mapViewSize / 2)
		{
			var dx = position.x + miniMapRectSize / 2 - mapViewSize / 2;
			
			position.x -= dx / 2;
			size.x -= dx;
		}

		if (position.y - miniMapRectSize / 2 < 0 - mapViewSize / 2)
		{
			var dy = Mathf.Abs(position.y - miniMapRectSize / 2) - mapViewSize / 2;
			
			position.y += dy / 2;
			size.y -= dy;
		}
		else if (position.y + miniMapRectSize / 2 > mapViewSize / 2)
		{
			var dy = position.y + miniMapRectSize / 2 - mapViewSize / 2;
			
			position.y -= dy / 2;
			size.y -= dy;
		}

		viewPortView.localPosition = position;

		// The size is assigned only when it differs from the current one.
		if (planeNineEditor.size != size)
		{
			planeNineEditor.size = size;
		}
	}

	void Update()
	{
		// Escape, pressed and released while the map shows, closes it.
		if (view.show)
		{
			if (Input.GetKeyDown(KeyCode.Escape))
			{
				isFocused = true;
			}
			
			if (isFocused && Input.GetKeyUp(KeyCode.Escape))
			{
				isFocused = false;
				Close();
			}
		}
	}

	#endregion
}
