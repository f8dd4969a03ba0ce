/*
 * Runs a roaming enemy group on the world map, either a land gang or pirates at sea. Dynamic
 * groups change state on each world turn: they sleep at home, chase the hero when the hero comes
 * near, wait, and walk back. At the end of a turn they attack when the hero is within melee range
 * in the matching terrain. Army and location are stored in PlayerPrefs under the player id and the
 * gang id, so a group keeps both between sessions. An attack can instead turn into one troop
 * deserting to the player.
 */
using System.Collections.Generic;
using UnityEngine;

public class Gang : InteractiveElement {

  public enum Type {
    Gang,
    Pirate
  }

  public enum State {
    Sleep,
    Aggressive,
    Defense,
    Back,
    Attacked
  }

  public Type type;

  /// <summary>
  /// Ranges are in blocks and are doubled by GetRange. The defaults give 6, 8 and 10 world units
  /// for aggro, chase and give-up.
  /// </summary>
  public int aggressiveRange = 3;
  public int defenceRange = 4;
  public int returnRange = 5;

  public Movement movement;
  public Army army;

  public bool dynamic;
  public bool magic;
  public bool join;
  public int magicPower;

  public GangView view;

  public Gang.State state;

  private Vector3 defaultLocation;

  public string title;

  private Hero hero;

  private const string LOCATION_FORMAT = "player.{0}.gang.{1}.location";

  private const float JOIN_RATE = 4f;

  /// <summary>
  /// The troop chosen to desert to the player; it is set only by a successful join roll.
  /// </summary>
  public Army.Troop traitor { get; private set; }

  private string ARMY {
    get {
      return string.Format("player.{0}.gang.{1}.army", Player.id, id);
    }
  }

  private string LOCATION {
    get {
      return string.Format(LOCATION_FORMAT, Player.id, id);
    }
  }

  public bool defeated {
    set {
      string key = string.Format("player.{0}.enemy.{1}.defeated", Player.id, id);
      PlayerPrefs.SetInt(key, value ? 1 : 0);
    }
  }
  private World.Location location {
    get {
      return World.Location.Parse(PlayerPrefs.GetString(LOCATION, string.Empty));
    }
    set {
      PlayerPrefs.SetString(LOCATION, value.Pack());
    }
  }

  private float meleeAttackRange {
    get {
      return 2.4f;
    }
  }

	/// <summary>
	/// A saved location takes priority over the spawn position, so a gang reappears where it was
	/// left.
	/// </summary>
	public Gang Instantiate(Vector3 position, Quaternion rotation, string id) {
    Vector3 location = position;
    string key = string.Format(LOCATION_FORMAT, Player.id, id);
    if (PlayerPrefs.HasKey(key)) {
      location = world.GetPosition(World.Location.Parse(PlayerPrefs.GetString(key)));
    }

    Gang clone = (Gang)Instantiate(this, location, rotation);
    clone.id = id;

		return clone;
	}

  private static Gang[] gangs;
  /// <summary>
  /// The array of gangs is captured on the first call and reused for later lookups.
  /// </summary>
  public static Gang Find(string id) {
    if (gangs == null) {
      gangs = (Gang[]) FindObjectsOfType(typeof(Gang));
    }
    for (int i = 0; i < gangs.Length; i++) {
      if(gangs[i].id == id) {
        return gangs[i];
      }
    }
    return null;
  }

  private Quaternion defaultRotation = Quaternion.Euler(Vector3.down * 120f);

  /// <summary>
  /// Every gang finds the hero it fights; only dynamic gangs listen to turns, movement and exit
  /// events, and static gangs just register in the world and face the default direction.
  /// </summary>
  private void Start() {
    hero = Hero.Find();

    if (dynamic) {
      world.worldTime.onNextTurn += OnNextTurn;
      world.worldTime.onTurnEnded += OnTurnEnded;

      movement.onPathCompleted += OnPathCompleted;

      player.onPlayerExited += OnPlayerExited;

    }

    InitInWorld();

    view.SetRotation(defaultRotation, false);
  }

  private void OnPlayerExited(Player player) {
    SaveLocation();
  }

  private void OnPathCompleted(Movement movement) {
    InitInWorld();
  }

  /// <summary>
  /// Pirates engage only a hero on a ship, and gangs only a hero on land, both within melee range
  /// 2.4.
  /// </summary>
  private void OnTurnEnded(WorldTime worldTime) {

    if (state == State.Attacked) {
      return;
    }

    switch (type) {
      case Type.Pirate:
        if (hero.ship != null && Utils.IsRangeLow(hero.position, position, meleeAttackRange)) {
          Attack();
        }
        break;
      case Type.Gang:
        if (hero.ship == null && Utils.IsRangeLow(hero.position, position, meleeAttackRange)) {
          Attack();
        }
        break;
    }
  }

  private void SaveLocation() {
    location = world.GetLocationInWorld(position);
  }

  /// <summary>
  /// With defaults, Sleep and Defense turn Aggressive when the hero is within 6 units of home.
  /// Aggressive chases while the hero is within 8 units of home and falls back to Defense beyond
  /// that. Defense goes Back past 10 units. Back steps toward home once per turn and returns to
  /// Sleep within 1 unit of home.
  /// </summary>
  private void OnNextTurn(WorldTime worldTime) {
    switch (state) {

      case State.Sleep:
        if (Utils.IsRangeLow(hero.position, defaultLocation, GetRange(aggressiveRange))) {
          state = State.Aggressive;
        } else if (Utils.IsRangeHigh(position, defaultLocation, 1f)) {
          state = State.Back;
        }
        break;

      case State.Back:
        if (Utils.IsRangeLow(hero.position, defaultLocation, GetRange(aggressiveRange))) {
          state = State.Aggressive;
        } else if (Utils.IsRangeHigh(position, defaultLocation, 1f)) {
          List<Vector3> path = type == Type.Pirate ? world.GetSeaPath(position, defaultLocation) : world.GetPath(position, defaultLocation, true);
          if (path.Count > 1) {
            // Moves to the path's second-to-last point, giving a single move per turn.
            movement.Move(path[path.Count - 2]);
          }
        } else {
          state = State.Sleep;
          view.SetRotation(defaultRotation, true);
        }
        break;

      case State.Aggressive:
        if (Utils.IsRangeLow(hero.position, defaultLocation, GetRange(defenceRange))) {
          // Chasing stops once the hero's destination is already within melee range of the gang.
          if (Utils.IsRangeHigh(hero.destination, position, meleeAttackRange)) {
            List<Vector3> path = type == Type.Pirate ? world.GetSeaPath(position, hero.position) : world.GetPath(position, hero.position, true);
            if (path.Count > 1) {
              movement.Move(path[path.Count - 2]);
            }
          }
        } else {
          state = State.Defense;
        }
        break;

      case State.Defense:
        if (Utils.IsRangeLow(hero.position, defaultLocation, GetRange(aggressiveRange))) {
          state = State.Aggressive;
        } else if (Utils.IsRangeHigh(hero.position, defaultLocation, GetRange(returnRange))) {
          state = State.Back;
        }
        break;

    }
  }

  /// <summary>
  /// Marking the gang as Attacked first stops the turn logic and Act from starting a second
  /// encounter. A forced attack goes straight to battle, passing magic power only for magic gangs.
  /// </summary>
  public void Attack(bool force = false) {
    state = State.Attacked;

    if (force) {
      if (view != null) {
        view.Attack(hero.position);
      }
      player.Attack(new Enemy(id, Enemy.Type.Gang, ARMY, magic ? magicPower : 0, (int)world.GetSetting(hero.position)), position);
    } else {
      if (join) {
        
        float gangPower = army.GetPower();
        float playerPower = player.army.GetPower();

        // Desertion chance is 1 - 4 * gangPower / playerPower, clamped to 0..1. For example, gang
        // power 100 against player power 800 gives 0.5. A player no more than four times stronger
        // never gets a deserter, and a failed roll starts the battle.
        if (Random.value < Mathf.Clamp01(1f - JOIN_RATE * gangPower / playerPower)) {

          List<Army.Troop> troops = army.GetActiveTroops();
          // Tries active troops in random order and keeps the first troop type the player's army
          // accepts.
          while (troops.Count > 0) {
            Army.Troop troop = troops[Random.Range(0, troops.Count)];
            if (player.army.CheckTroop(troop.type)) {
              traitor = troop;
              break;
            }
            troops.Remove(troop);
          }

          if (traitor != null) {
            player.Join(this);
          } else {
            Attack(true);
          }

        } else {
          Attack(true);
        }

      } else {
        Attack(true);
      }
    }
  }

  public override void Act(Player player) {
    if (state != State.Attacked) {
      Attack();
    }
  }

  public void SetDefaultLocation(Vector3 value) {
    defaultLocation = value;
  }

  /// <summary>
  /// The generated army is saved at once, so later loads rebuild the same troops instead of rolling
  /// new ones.
  /// </summary>
  public void GenerateArmy(int level, float leadership) {
    if (PlayerPrefs.HasKey(ARMY)) {
      army = new Army(PlayerPrefs.GetString(ARMY));
    } else {
      ArmyGenerator generator = ArmyGenerator.Find();
      army = generator.Generate(level, leadership);

      PlayerPrefs.SetString(ARMY, army.Pack());
    }
  }

  /// <summary>
  /// Unregisters the turn events so a dismissed gang no longer moves or attacks.
  /// </summary>
  public void Dismiss() {
    RemoveFromWorld();

    movement.Remove();

    defeated = true;

    world.worldTime.onNextTurn -= OnNextTurn;
    world.worldTime.onTurnEnded -= OnTurnEnded;

    show = false;
  }

  private float GetRange(int value) {
    return 2f * value;
  }

  public override void GetInformation() {
    infoDialog.Show(title, army);
  }

	private void OnDrawGizmosSelected() {
    Gizmos.color = Color.yellow;
    // Falls back to the current position while no home location has been set.
    Gizmos.DrawWireSphere(defaultLocation == Vector3.zero ? position : defaultLocation, GetRange(aggressiveRange)); 
	}
}
