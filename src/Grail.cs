/*
 * Places the grail at one of a set of points, fixed per player in PlayerPrefs so it stays there
 * across sessions. Start gathers the points, restores or picks the location, snaps it to the
 * world, renders the nearby blocks and draws one frame with cameraRenderer. It shows the model
 * only if an earlier Spawn saved the spawned flag. Act just raises onGrailTaken.
 */
using UnityEngine;
using System;

public class Grail : InteractiveElement {

    private const string POINT_TAG = "GrailPoint";

    /// <summary>
    /// Keys include Player.id so each player has their own grail location and spawn flag.
    /// </summary>
    private string LOCATION {
        get {
            return string.Format("player.{0}.grail.location", Player.id);
        }
    }

    private string SPAWNED {
        get {
            return string.Format("player.{0}.grail.spawned", Player.id);
        }
    }

    public Transform[] points;

    public Camera cameraRenderer;

    public GameObject modelPrefab;
    
    public bool spawned {
        get { return PlayerPrefs.GetInt(SPAWNED, 0) > 0; }
        set { PlayerPrefs.SetInt(SPAWNED, value ? 1 : 0); }
    }

    public event Action<Grail> onGrailTaken;

    private void Start() {
        // When no points are assigned, every object tagged GrailPoint is used instead.
        if (points.Length == 0) {
            GameObject[] points = GameObject.FindGameObjectsWithTag(POINT_TAG);
            this.points = new Transform[points.Length];
            for (int i = 0; i < this.points.Length; i++) {
                this.points[i] = points[i].transform;
            }
        }
        
        Vector3 position = this.position;

        // A saved index is reused; otherwise a random index is chosen and saved, so later sessions
        // find the same point.
        if (PlayerPrefs.HasKey(LOCATION)) {
            int location = PlayerPrefs.GetInt(LOCATION);
            position = points[location].position;
        } else {
            int location = UnityEngine.Random.Range(0, points.Length);
            position = points[location].position;
            PlayerPrefs.SetInt(LOCATION, location);
        }

        // Snaps the chosen point onto the world's block position.
        this.position = world.GetPosition(position);

        WorldBuilder worldBuilder = WorldBuilder.Find();

        worldBuilder.RenderBlock(this.position, 4, true);

        cameraRenderer.Render();

        if (spawned) {
            Spawn();
        }
    }

    /// <summary>
    /// Creates the model, registers the grail in the world as an obstacle, and saves the flag so
    /// the next Start spawns it again.
    /// </summary>
    public void Spawn() {
        Instantiate(modelPrefab, position, rotation);
        InitInWorld();
        SetObstacle(true);
        spawned = true;
    }

    public override void Act(Player player) {
        if (onGrailTaken != null) {
            onGrailTaken(this);
        }
    }
}
