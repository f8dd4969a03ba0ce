/*
 * Ship the hero can board and steer. It moves through its Movement, bobs its model, plays random
 * movement sounds while crewed, and stores its cell and heading per player in PlayerPrefs. Act
 * lets the player use an empty ship, or lands the hero once he is within range of landingPoint.
 * InitInWorld runs at Start, after each completed path and on Replace.
 */
using UnityEngine;

public class Ship : InteractiveElement
{
	private const float ACTIVE_DISTANCE = 2.5f;

	public const float HEIGHT = -1.0f;

	public Movement movement;
	public Hero hero;
	public Transform model;
	
	public float waveHeight;
	public float floatSpeed;

	public Vector3 landingPoint;

	public AudioSource audioSource;
	public AudioClip[] moveClips;

	private int clipIndex;

	private Vector3 defaultPosition;

	public int price = 100;
	
	private static string LOCATION
	{
		get { return string.Format("player.{0}.ship.location", Player.id); }
	}

	private static string DIRECTION
	{
		get { return string.Format("player.{0}.ship.direction", Player.id); }
	}

	public World.Location location
	{
		get { return World.Location.Parse(PlayerPrefs.GetString(LOCATION, string.Empty)); }
		private set { PlayerPrefs.SetString(LOCATION, value.Pack()); }
	}

	public Quaternion direction
	{
		// Defaults to a 30-degree yaw when nothing is saved.
		get { return Quaternion.Euler(Vector3.up * PlayerPrefs.GetFloat(DIRECTION, 30.0f)); }
		private set { PlayerPrefs.SetFloat(DIRECTION, value.eulerAngles.y); }
	}

	public bool savedData
	{
		get { return PlayerPrefs.HasKey(LOCATION); }
	}

	public Ship Instantiate(Vector3 position, Quaternion rotation)
	{
		return (Ship)Instantiate(this, position, rotation);
	}

	void Start()
	{
		InitInWorld();

		movement.onPathCompleted += OnPathCompleted;

		defaultPosition = model.localPosition;
	}

	void Update()
	{
		if (hero != null)
		{
			// Pitch drifts toward 1.25 while moving and 0.75 while idle.
			audioSource.pitch = Mathf.Lerp(audioSource.pitch, movement.isMoving ? 1.25f : 0.75f, Time.deltaTime);

			if (!audioSource.isPlaying)
			{
				// Steps by 1 to Length-2 so the next clip differs from the current one: with 4
				// clips at index 1, the step of 1 or 2 gives 2 or 3.
				clipIndex = (clipIndex + Random.Range(1, moveClips.Length - 1)) % moveClips.Length;

				audioSource.clip = moveClips[clipIndex];
				audioSource.Play();
			}
		}
	}

	void FixedUpdate()
	{
		// Bobs only the model around its starting local position, leaving the ship's own position
		// to Movement.
		model.localPosition = defaultPosition + Vector3.up * Mathf.Sin(Time.time * floatSpeed) * waveHeight;
	}

	private void OnPathCompleted(Movement movement)
	{
		InitInWorld();
	}

	public bool Move(Vector3 point)
	{
		return movement.Move(point);
	}

	public void Interrupt()
	{
		movement.Interrupt();
	}

	public override void Act(Player player)
	{
		if (hero != null)
		{
			if (Utils.IsRangeLow(landingPoint, hero.position, ACTIVE_DISTANCE))
			{
				hero.Landing(landingPoint);
			}	
		}
		else
		{
			player.Use(this);
		}
	}

	public void Replace(Vector3 point, Quaternion rotate)
	{
		position = point;
		rotation = rotate;

		InitInWorld();
	}

	public void SaveLocation(World world)
	{
		location = world.GetLocationInWorld(position);
		direction = rotation;
	}

	public override void GetInformation()
	{
		infoDialog.Show("Ship");
	}

	public void RemoveData()
	{
		PlayerPrefs.DeleteKey(LOCATION);
		PlayerPrefs.DeleteKey(DIRECTION);
	}
}
