/*
 * Drives the hero on the world map. It restores the hero (and a rented ship) from the saved
 * location or the start point, turns taps on the map into a path (shown by the cursor) and a
 * second tap on the path's end into a walk; every step of the walk is a world turn, and at the
 * end the element at or next to the tapped block acts for the player (a ship at sea lands the
 * hero). It also boards used ships, answers the HUD's info and skip buttons, holds input while a
 * HUD dialog or an info screen is open, keeps the player object on the hero and saves hero and
 * ship on exit.
 */
using System.Collections.Generic;
using UnityEngine;

public class HeroController : MonoBehaviour {
	private const float ACTIVE_DISTANCE = 2.5f;

	public Hero heroPrefab;
	public Ship shipPrefab;
	public Transform startPoint;
	public Cursor cursor;
	public DynamicCamera dynamicCamera;

	public event System.Action<HeroController, Hero> onHeroInited;
	public event System.Action<HeroController, Hero> onHeroClicked;
	public event System.Action<HeroController, Hero> onHeroMove;
	public event System.Action<HeroController, Hero> onSetPath;

	public Ship ship { get; private set; }

	private Hero hero;
	private Player player;
	private World world;
	private WorldTime worldTime;
	private HUD hud;

	private List<Vector3> path = new List<Vector3>();
	private Vector3 target;
	private bool infoMode;
	private bool locked;

	public static HeroController Find() {
		return (HeroController)FindObjectOfType(typeof(HeroController));
	}

	private void Awake() {
		world = World.Find();
		worldTime = WorldTime.Find();
		player = Player.Find();
		player.onPlayerUsed += OnPlayerUsed;
		player.onPlayerExited += OnPlayerExited;

		hud = UIController.Find<HUD>();
		hud.gameObjectController.onGameObjectTap += OnGameObjectTap;
		hud.onInfoButtonClicked += delegate { infoMode = true; };
		hud.onSkipClicked += delegate { hud.waitDialog.Show(); };
		hud.onDialogShowed += delegate { locked = true; };
		hud.onDialogClosed += delegate { locked = false; };
		hud.waitDialog.onWaitConfirmed += OnWaitConfirmed;
	}

	private void Update() {
		// The HUD's info screens are its layers above the default one (0); while one is open the
		// map takes no touches.
		hud.gameObjectController.enabled = hud.screen.layerIndex <= 0;
		if (hero != null) {
			player.position = hero.position;
		}
	}

	public void RestoreHero() {
		if (heroPrefab.savedData) {
			Spawn(world.GetPosition(heroPrefab.location), heroPrefab.direction, heroPrefab.useShip);
		} else {
			Spawn(startPoint.position, startPoint.rotation, false);
		}
	}

	public void RespawnHero() {
		Spawn(startPoint.position, startPoint.rotation, false);
	}

	private void Spawn(Vector3 point, Quaternion direction, bool useShip) {
		hero = heroPrefab.Instantiate(point, direction);
		player.position = point;

		if (shipPrefab.savedData) {
			ship = shipPrefab.Instantiate(world.GetPosition(shipPrefab.location), shipPrefab.direction);
		}

		if (useShip && ship != null) {
			hero.SetShip(ship);
		} else {
			hero.Init();
		}

		hero.onNextTurn += delegate { worldTime.NextTurn(); };
		hero.onTurnEnded += delegate { worldTime.TurnEnded(); };
		hero.onPathCompleted += OnPathCompleted;

		if (onHeroInited != null) {
			onHeroInited(this, hero);
		}
	}

	public void Interrupt() {
		hero.Interrupt();
		ClearPath();
	}

	public void Attack(Vector3 point) {
		hero.Attack(point);
		ClearPath();
	}

	public void NextWeek() {
		int turns = (worldTime.weeks + 1) * WorldTime.DAYS_PER_WEEK * WorldTime.TURN_PER_DAY;
		worldTime.NextTurn(turns - worldTime.turn);
	}

	public void RentShip(Transform port) {
		if (ship == null) {
			ship = shipPrefab.Instantiate(port.position, port.rotation);
		} else {
			ship.movement.Remove();
			ship.Replace(port.position, port.rotation);
			ship.movement.Init();
		}
	}

	private void OnGameObjectTap(GameObject target, Vector3 point) {
		if (locked || hero == null) {
			return;
		}

		if (infoMode) {
			infoMode = false;
			InteractiveElement element = world.GetElement(point);
			if (element != null) {
				element.GetInformation();
			}
			return;
		}

		if (hero.isMoving) {
			Interrupt();
			return;
		}

		World.Location location = world.GetLocationInWorld(point);
		if (location.Equals(world.GetLocationInWorld(hero.position))) {
			if (onHeroClicked != null) {
				onHeroClicked(this, hero);
			}
		} else if (path.Count > 0 && location.Equals(world.GetLocationInWorld(this.target))) {
			Move();
		} else {
			SetPath(world.GetPosition(location));
		}
	}

	private void SetPath(Vector3 point) {
		target = point;
		path = hero.ship != null ? world.GetSeaPath(hero.position, point) : world.GetPath(hero.position, point, true);

		if (path.Count > 0) {
			cursor.SetPath(path);
			if (onSetPath != null) {
				onSetPath(this, hero);
			}
		} else {
			cursor.Hide();
		}
	}

	private void Move() {
		hero.Move(target);
		cursor.Animate(hero.speed);
		path = new List<Vector3>();

		if (onHeroMove != null) {
			onHeroMove(this, hero);
		}
	}

	private void ClearPath() {
		path = new List<Vector3>();
		cursor.Hide();
	}

	private void OnPathCompleted(Hero hero) {
		ClearPath();

		if (Utils.IsRangeHigh(hero.position, target, ACTIVE_DISTANCE)) {
			return;
		}

		InteractiveElement element = world.GetElement(target);
		if (element != null) {
			element.Act(player);
		} else if (hero.ship != null && !world.IsObstacle(target)) {
			hero.ship.landingPoint = target;
			hero.ship.Act(player);
		}
	}

	private void OnPlayerUsed(Player player, InteractiveElement element) {
		if (element is Ship) {
			ship = (Ship)element;
			hero.SetShip(ship);
		}
	}

	private void OnWaitConfirmed(WaitDialog dialog, int days) {
		dialog.Close();
		worldTime.NextTurn(days * WorldTime.TURN_PER_DAY);
	}

	private void OnPlayerExited(Player player) {
		if (hero != null) {
			hero.SaveLocation(world);
		}
		if (ship != null) {
			ship.SaveLocation(world);
		}
	}
}
