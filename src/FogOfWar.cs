/*
 * Keeps a per-player map of revealed world blocks and shows fog over a square window of blocks
 * around the hero. The map is loaded from PlayerPrefs in Awake and saved when the player exits.
 * UpdateVision reveals blocks around the hero on the hero's turns and raises events listing the
 * newly revealed indices. The fog object itself is a grid of particles parented to this object:
 * UpdateFog moves the object to the hero's or camera's block and shows each particle only over
 * unrevealed or off-map blocks.
 */
using UnityEngine;
using System.Collections.Generic;

public class FogOfWar : AObject {
  
  public FogParticle fogParticle;
  public int cols;
  public int rows;
  public int fogRange;
  public int vision;
  /// <summary>
  /// Revealed flags indexed row-major by Location.GetIndex(cols); true means revealed. Blocks are
  /// never hidden again once revealed.
  /// </summary>
  public bool[] map { get; private set; }

  public event System.Action<FogOfWar> onVisionInited;
  public event System.Action<FogOfWar, List<int>> onVisionUpdated;

  private Player player;
  private HeroController heroController;
  private FogParticle[] particles;

  private World worldReference;

  private World.Location currnetLocation;

  private static FogOfWar fogOfWarReference;

  protected string FOG_MAP {
    get {
      return string.Format("player.{0}.fog.map", Player.id);
    }
  }

  protected World world {
    get {
      if (worldReference == null) {
        worldReference = World.Find();
      }
      return worldReference;
    }
  }

  public static FogOfWar Find() {
    if (fogOfWarReference == null) {
      fogOfWarReference = (FogOfWar)FindObjectOfType(typeof(FogOfWar));
    }
    return fogOfWarReference;
  }

  /// <summary>
  /// Loads the saved map before building the fog grid, so the first UpdateFog already sees earlier
  /// exploration.
  /// </summary>
  private void Awake() {
    if (PlayerPrefs.HasKey(FOG_MAP)) {
      map = PlayerPrefsX.GetBoolArray(FOG_MAP);
    } else {
      map = new bool[rows * cols];
    }

    player = Player.Find();
    player.onPlayerExited += OnPlayerExited;

    heroController = HeroController.Find();
    heroController.onHeroInited += OnHeroInited;

    GenerateFog();

    DynamicCamera dynamicCamera = DynamicCamera.Find();
    dynamicCamera.onLocationUpdated += OnLocationUpdated;
  }

  public bool IsVisible(Vector3 point) {
    World.Location location = world.GetLocationInWorld(point);

    // A point outside the world counts as not visible instead of indexing the map.
    return location.Contains(world.cols, world.rows) ? IsVisible(location.GetIndex(world.cols)) : false;
  }

  public bool IsVisible(int blockIndex) {
    return map[blockIndex];
  }

  /// <summary>
  /// A block also counts as visible when any in-bounds neighbour from World.GetBlocksOffset is
  /// revealed.
  /// </summary>
  public bool IsExtVisible(int blockIndex) {
    if (map[blockIndex]) {
      return true;
    } else {
      World.Location location = world.GetLocationInWorld(blockIndex);
      World.Location[] offsets = World.GetBlocksOffset(location);
      for (int i = 0; i < offsets.Length; i++) {
        World.Location offsetLocation = location + offsets[i];
        if (offsetLocation.Contains(world.cols, world.rows)) {
          if (map[offsetLocation.GetIndex(world.cols)]) {
            return true;
          }
        }
      }
      return false;
    }
  }

  private void OnLocationUpdated(DynamicCamera dynamicCamera, World.Location location) {
    UpdateFog(location);
  }

  private void OnPlayerExited(Player player) {
    PlayerPrefsX.SetBoolArray(FOG_MAP, map);
  }

  private void OnHeroInited(HeroController controller, Hero hero) {
    hero.onNextTurn += OnNextTurn;
    hero.onPathCompleted += OnNextTurn;

    UpdateVision(hero.position);

    if (onVisionInited != null) {
      onVisionInited(this);
    }

  }

  private void OnNextTurn(Hero hero) {
    UpdateVision(hero.position);
    UpdateFog(hero.position);
  }

  /// <summary>
  /// Skips the particle refresh while the point stays in the same block as the fog's current
  /// centre.
  /// </summary>
  private void UpdateFog(Vector3 point) {
    World.Location location = world.GetLocationInWorld(point);

    World.Location currnetLocation = world.GetLocationInWorld(position);
    if (location.Equals(currnetLocation)) {
      return;
    }

    UpdateFog(location);
  }

  /// <summary>
  /// Moving this object carries every child particle with it; only their visibility needs
  /// recomputing. With fogRange 3 that is a 7 x 7 grid of 49 particles, and particles over off-map
  /// blocks stay shown.
  /// </summary>
  private void UpdateFog(World.Location location) {
    position = world.GetPosition(location);

    int side = fogRange * 2 + 1;
    for (int i = 0; i < side; i++) {
      for (int j = 0; j < side; j++) {
        int index = i + j * side;
        World.Location l = world.GetLocationInWorld(particles[index].position);
        if (l.Contains(cols, rows)) {
          particles[index].visible = !map[l.GetIndex(cols)];
        } else {
          particles[index].visible = true;
        }
      }
    }
  }

  /// <summary>
  /// Scans the (2 * vision + 1) square around the hero's block and reveals blocks within distance
  /// vision + 0.5 of the hero. For example, vision 2 scans a 5 x 5 square with radius 2.5, which
  /// cuts off its far corners. Only blocks that were hidden before are reported to listeners.
  /// </summary>
  private void UpdateVision(Vector3 point) {
    World.Location location = world.GetLocationInWorld(point);
    List<int> updates = new List<int>();

    int side = vision * 2 + 1;
    for (int i = 0; i < side; i++) {
      for (int j = 0; j < side; j++) {
        World.Location visionLocation = new World.Location(location.x - vision + i, location.y - vision + j);

        if (visionLocation.Contains(cols, rows)) {
          int visionIndex = visionLocation.GetIndex(cols);

          if (!map[visionIndex]) {
            map[visionIndex] = Utils.IsRangeLow(point, world.GetPosition(visionLocation), vision + 0.5f);

            if (map[visionIndex]) {
              updates.Add(visionIndex);
            }
          }
        }
      }
    }

    if (onVisionUpdated != null) {
      onVisionUpdated(this, updates);
    }

  }

  [ContextMenu("Generate Fog")]
  private void GenerateFog() {
    if (world != null && fogParticle != null) {
      int side = fogRange * 2 + 1;
      particles = new FogParticle[side * side];

      World.Location location = world.GetLocationInWorld(position);

      for (int x = 0; x < side; x++) {
        for (int y = 0; y < side; y++) {
          Vector3 p = world.GetPosition(new World.Location(location.x - fogRange + x, location.y - fogRange + y));
          particles[x + y * side] = fogParticle.Instantiate(p, Quaternion.identity, goTransform);
          particles[x + y * side].visible = false;
        }
      }
    }
  }

}
