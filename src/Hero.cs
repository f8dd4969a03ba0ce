/*
 * Drives the player's hero on the map, either on foot through its own Movement or aboard a ship,
 * and passes movement events on as hero events. Speed, moving state, destination, Move and
 * Interrupt all go to the ship's movement whenever ship is set. SetShip and Landing switch which
 * Movement the hero listens to and toggle the view. Both then raise onNextTurn and onTurnEnded,
 * followed by a boarding or landing event. Location, facing and ship use are saved per player in
 * PlayerPrefs.
 */
using UnityEngine;

public class Hero : AObject
{
	/// <summary>
	/// Filled by Find, which searches the scene only while this is null.
	/// </summary>
	private static Hero heroReference;

	public event System.Action<Hero> onPathCompleted;
	public event System.Action<Hero, Vector3> onLanded;
	public event System.Action<Hero, Vector3> onShipEnter;
	public event System.Action<Hero> onNextTurn;
	public event System.Action<Hero> onTurnEnded;

	public Movement movement;
	public HeroView view;
	public Ship ship;

	private static string LOCATION{
		get{ return string.Format("player.{0}.hero.location", Player.id); }
	}

	private static string DIRECTION{
		get{ return string.Format("player.{0}.hero.direction", Player.id); }
	}

	private static string SHIP{
		get{ return string.Format("player.{0}.hero.ship", Player.id); }
	}

	public bool savedData{
		get{ return PlayerPrefs.HasKey(LOCATION); }
	}

	public World.Location location{
		get{
			return World.Location.Parse(PlayerPrefs.GetString(LOCATION, string.Empty));
		}
		private set{ PlayerPrefs.SetString(LOCATION, value.Pack()); }
	}

	public Quaternion direction{
		get{
			// With no saved value, the hero faces 30 degrees about the vertical axis.
			return Quaternion.Euler(Vector3.up * PlayerPrefs.GetFloat(DIRECTION, 30f));
		}
		private set{ PlayerPrefs.SetFloat(DIRECTION, value.eulerAngles.y); }
	}

	public bool useShip{
		get{ return PlayerPrefs.GetInt(SHIP, 0) > 0; }
		set{ PlayerPrefs.SetInt(SHIP, value ? 1 : 0); }
	}

	public float speed{
		get{ return ship != null ? ship.movement.speed : movement.speed; }
	}

	public bool isMoving{
		get{ return ship != null ? ship.movement.isMoving : movement.isMoving; }
	}

	public Vector3 destination{
		get{ return ship != null ? ship.movement.destination : movement.destination; }
	}

	public static Hero Find(){
		if(heroReference == null){
			heroReference = (Hero) FindObjectOfType(typeof(Hero));
		}
		return heroReference;
	}

	public new Hero Instantiate(Vector3 position, Quaternion rotation){
		return (Hero) Instantiate(this, position, rotation);
	}

	private void Start(){
		movement.onPathCompleted += OnPathCompleted;
		movement.onNextTurn += OnNextTurn;
		movement.onTurnEnded += OnTurnEnded;
	}
		
	private void Update(){
		if(ship != null){
			// While aboard, the hero's transform follows the ship every frame.
			position = ship.position;
		}
	}

	public void Interrupt(){
		if(ship != null){ ship.Interrupt(); }
		else{ movement.Interrupt(); }
	}

	public bool Move(Vector3 point){
		if(ship != null){ return ship.Move(point); }
		else{ return movement.Move(point); }
	}

	public void Attack (Vector3 point)
	{
		// Stops the foot movement and has the view play the attack while turning toward the target
		// point.
		movement.Stop();
		view.Attack(point);
	}

	public void SetShip(Ship value){
		ship = value;
		ship.hero = this;
		ship.movement.onNextTurn += OnNextTurn;
		ship.movement.onTurnEnded += OnTurnEnded;
		ship.movement.onPathCompleted += OnPathCompleted;
		// Foot movement is removed and the model hidden, because the ship now carries and shows
		// the hero.
		movement.Remove();
		view.SetVisible(false);
		position = ship.position;
		if(onNextTurn != null){
			onNextTurn(this);
		}
		if(onTurnEnded != null){
			onTurnEnded(this);
		}
		if(onShipEnter != null){
			onShipEnter(this, ship.position);
		}
		SoundManager.PlayClip(SoundManager.Clip.ShipBell);
	}

	public void Landing(Vector3 point){
		if(ship != null){
			ship.movement.onNextTurn -= OnNextTurn;
			ship.movement.onPathCompleted -= OnPathCompleted;
			ship.movement.onTurnEnded -= OnTurnEnded;
			ship.hero = null;
			// The facing is computed from the ship toward the landing point before the ship
			// reference is cleared, because it needs the ship's position.
			rotation = Quaternion.LookRotation(point - ship.position, Vector3.up);
			ship = null;
		}
		position = point;
		// Foot movement is set up again at the landing point, since boarding removed it.
		movement.Init();
		view.SetVisible(true);
		if(onNextTurn != null){
			onNextTurn(this);
		}
		if(onTurnEnded != null){
			onTurnEnded(this);
		}
		if(onLanded != null){
			onLanded(this, point);
		}
		SoundManager.PlayClip(SoundManager.Clip.Landing);
	}

	public void Init(){
		movement.Init();
	}

	public void SaveLocation(World world){
		// Saves only ship use, the world location of the current position and the yaw; direction
		// keeps just the y Euler angle.
		useShip = ship != null;
		location = world.GetLocationInWorld(position);
		direction = rotation;
	}

	private void OnPathCompleted (Movement movement)
	{
		// Moves the hero to where the finished path ended before notifying listeners.
		position = movement.position;
		if(onPathCompleted != null){
			onPathCompleted(this);
		}
	}

	private void OnNextTurn(Movement movement){
		if(onNextTurn != null){
			onNextTurn(this);
		}
	}

	private void OnTurnEnded(Movement movement){
		if(onTurnEnded != null){
			onTurnEnded(this);
		}
	}
}
