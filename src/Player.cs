/*
 * Holds the player's persistent profile: money, experience, army, artifacts, scrolls, grail map,
 * battle outcome and scenario settings, all stored in PlayerPrefs under keys that include the
 * static profile id. Money, experience and week are read from PlayerPrefs once and then served
 * from per-instance caches, while the other values are read on every access. Artifacts and grail
 * map pieces are packed as bit flags into single integers. Gameplay actions such as attacking,
 * entering or taking are forwarded as events to subscribers, and the battle methods set static
 * battle configuration before switching levels. Awake must run before the army is used, because it
 * loads or creates the army and hooks up its autosave.
 */
using UnityEngine;

public class Player : AObject
{
    public enum State
    {
        None,
        Defeat,
        Victory,
        Surrender
    }

    public int defaultMoney;

    public event System.Action<Player, int> onMoneyUpdated;

    public event System.Action<Player, InteractiveElement> onPlayerEntered;

    public event System.Action<Player, InteractiveElement> onPlayerTook;

    public event System.Action<Player, InteractiveElement> onPlayerUsed;

    public event System.Action<Player, Enemy, Vector3> onPlayerAttacked;

    public event System.Action<Player, Gang> onPlayerJoin;

    public event System.Action<Player> onGrailMapOpened;

    public event System.Action<Player> onRankUpdated;

    public event System.Action<Player> onPlayerExited;

    /// <summary>
    /// Each key is rebuilt from the current id on every access, so setting id moves all later reads
    /// and writes to that profile's keys.
    /// </summary>
    static string MONEY { get { return string.Format("player.{0}.money", id); } }
    static string ARMY { get { return string.Format("player.{0}.army", id); } }
    static string DIFFICULTY { get { return string.Format("player.{0}.scenario.difficulty", id); } }
    static string BATTLE_EXP { get { return string.Format("player.{0}.battle.exp", id); } }
    static string EXP { get { return string.Format("player.{0}.exp", id); } }
    static string SCORE { get { return string.Format("player.{0}.score", id); } }
    static string WEEK { get { return string.Format("player.{0}.week", id); } }
    static string STATE { get { return string.Format("player.{0}.state", id); } }
    static string CASTLES { get { return string.Format("player.{0}.castles", id); } }
    static string GRAIL { get { return string.Format("player.{0}.grail", id); } }
    static string ATRIFACTS { get { return string.Format("player.{0}.artifacts", id); } }
    static string ENEMY { get { return string.Format("player.{0}.enemy", id); } }
    static string CONTRACT { get { return string.Format("player.{0}.contract", id); } }
    static string SIEGE_WEAPON { get { return string.Format("player.{0}.siege.weapon", id); } }
    static string INTRO { get { return string.Format("player.{0}.intro", id); } }
    static string SCENARIO { get { return string.Format("player.{0}.scenario", id); } }
    static string DEATHS { get { return string.Format("player.{0}.deaths", id); } }

    /// <summary>
    /// Indexed by difficulty, so difficulty must stay within 0..3; difficulty 2 doubles the value
    /// given to CalculateScore.
    /// </summary>
    readonly static float[] multipliers = new float[] { 1, 1.5f, 2, 3 };

    private const int GRAIL_MAP_PIECES = 25;
    private const int MAX_RANDOM_PIECES = 5;
    private const int MONEY_LIMIT = 9999;
    private const float DEFAULT_INITIATIVE = 0.1f;
    /// <summary>
    /// Experience thresholds in ascending order; rank is the count of thresholds the current exp
    /// has reached.
    /// </summary>
    readonly private int[] rankExpTable = new int[] { 150, 500, 1500, 3500, 8000, 16000, 28000 };

    private const char SEPARATOR = ';';
    private const string PLAYER_ID = "player.id";

    private const string SCROLL_FORMAT = "player.{0}.scroll.{1}.count";

    /// <summary>
    /// A value of -1 marks a cache not yet loaded, since stored values below zero are not expected
    /// here.
    /// </summary>
    private int moneyCache = -1;
    private int expCache = -1;
    private int weekCache = -1;

    public Army army;

    /// <summary>
    /// Only the army key is checked; Awake writes it on the first run, so this turns true once a
    /// Player has woken under the current id.
    /// </summary>
    public static bool hasSavedGame { get { return PlayerPrefs.HasKey(ARMY); } }

    private float time;
    private static int idCache = -1;
    /// <summary>
    /// The profile id is cached statically and shared by every Player; the setter updates both the
    /// cache and the stored value.
    /// </summary>
    public static int id
    {
        get
        {
            if (idCache < 0)
                idCache = PlayerPrefs.GetInt(PLAYER_ID, 0);
            return idCache;
        }
        set
        {
            idCache = value;
            PlayerPrefs.SetInt(PLAYER_ID, value);
        }
    }

    public static int difficulty
    {
        get
        {
            return PlayerPrefs.GetInt(DIFFICULTY, 0);
        }
        set
        {
            PlayerPrefs.SetInt(DIFFICULTY, value);
        }
    }

    public static int scenario
    {
        get
        {
            return PlayerPrefs.GetInt(SCENARIO, 0);
        }
        set
        {
            PlayerPrefs.SetInt(SCENARIO, value);
        }
    }

    public static float multiplier { get { return multipliers[difficulty]; } }

    public int deaths
    {
        get { return PlayerPrefs.GetInt(DEATHS, 0); }
        set { PlayerPrefs.SetInt(DEATHS, value); }
    }

    public int money
    {
        // If no saved value exists yet, the inspector-set defaultMoney is used and cached, but it
        // is not written back until the setter runs.
        get
        {
            if (moneyCache < 0)
                moneyCache = PlayerPrefs.GetInt(MONEY, defaultMoney);
            return moneyCache;
        }
        set
        {
            moneyCache = value;
            PlayerPrefs.SetInt(MONEY, value);
        }
    }

    public int exp
    {
        get
        {
            if (expCache < 0)
                expCache = PlayerPrefs.GetInt(EXP, 0);
            return expCache;
        }
        set
        {
            expCache = value;
            PlayerPrefs.SetInt(EXP, value);
        }
    }

    public int week
    {
        get
        {
            if (weekCache < 0)
                weekCache = PlayerPrefs.GetInt(WEEK, 0);
            return weekCache;
        }
        set
        {
            weekCache = value;
            PlayerPrefs.SetInt(WEEK, value);
        }
    }

    public int battleExp
    {
        get { return PlayerPrefs.GetInt(BATTLE_EXP, 0); }
        set { PlayerPrefs.SetInt(BATTLE_EXP, value); }
    }

    public int score
    {
        get { return PlayerPrefs.GetInt(SCORE, 0); }
        set { PlayerPrefs.SetInt(SCORE, value); }
    }

    /// <summary>
    /// Each artifact bonus is a fixed amount that applies only while the matching artifact bit is
    /// set in the artifacts mask.
    /// </summary>
    public int attack { get { return GetArtifact(ArtifactType.Sword) ? 4 : 0; } }

    public int armor { get { return GetArtifact(ArtifactType.Shield) ? 4 : 0; } }

    public int speed { get { return GetArtifact(ArtifactType.Boots) ? 1 : 0; } }

    public int bonus { get { return GetArtifact(ArtifactType.Sack) ? 100 : 0; } }

    public int morale { get { return GetArtifact(ArtifactType.Medal) ? 1 : 0; } }

    /// <summary>
    /// The Helm replaces the initiative instead of adding to it: 1.1 with the Helm, 0.1 without.
    /// </summary>
    public float initiative { get { return GetArtifact(ArtifactType.Helm) ? 1.1f : DEFAULT_INITIATIVE; } }

    public int rank
    {
        // Returns the index of the first threshold that exp falls below; exp 600 fails 150 and
        // 500, passes 1500, so the rank is 2; exp 28000 or more gives 7.
        get
        {
            for (int i = 0; i < rankExpTable.Length; i++)
            {
                if (exp < rankExpTable[i])
                    return i;
            }
            return rankExpTable.Length;
        }
    }

    /// <summary>
    /// At the top rank 7 the index is clamped to 6, so the result stays 28000 instead of running
    /// past the table.
    /// </summary>
    public int nextExpRank { get { return rankExpTable[Mathf.Min(rank, rankExpTable.Length - 1)]; } }

    public int castles
    {
        get
        {
            return PlayerPrefs.GetInt(CASTLES, 0);
        }
        set
        {
            PlayerPrefs.SetInt(CASTLES, value);
        }
    }

    public State state
    {
        get
        {
            return (State)PlayerPrefs.GetInt(STATE, 0);
        }
        set
        {
            PlayerPrefs.SetInt(STATE, (int)value);
        }
    }

    /// <summary>
    /// The enemy is loaded again from its key on every access, so each read returns a freshly
    /// loaded object.
    /// </summary>
    public Enemy enemy { get { return Enemy.Load(ENEMY); } }

    public string contract
    {
        get { return PlayerPrefs.GetString(CONTRACT, string.Empty); }
        set { PlayerPrefs.SetString(CONTRACT, value); }
    }

    public bool siegeWeapon
    {
        get { return PlayerPrefs.GetInt(SIEGE_WEAPON, 0) > 0; }
        set { PlayerPrefs.SetInt(SIEGE_WEAPON, value ? 1 : 0); }
    }

    public bool intro
    {
        get { return PlayerPrefs.GetInt(INTRO, 0) > 0; }
        set { PlayerPrefs.SetInt(INTRO, value ? 1 : 0); }
    }

    public int grailMap { get { return PlayerPrefs.GetInt(GRAIL, 0); } }

    public int artifacts { get { return PlayerPrefs.GetInt(ATRIFACTS, 0); } }

    /// <summary>
    /// The rank number is cast straight to the PlayerTitle enum, so each rank 0..7 relies on a
    /// matching enum value.
    /// </summary>
    public string title { get { return ((PlayerTitle)rank).ToString(); } }


    private static Player playerReference;
    /// <summary>
    /// Searches the scene only while nothing is cached; later calls return the cached Player
    /// without searching.
    /// </summary>
    public static Player Find()
    {
        if (playerReference == null)
            playerReference = (Player)FindObjectOfType(typeof(Player));
        return playerReference;
    }

    private void Awake()
    {
        // Either restores the packed army or builds the starter army of 20, 10 and 5 creatures of
        // types 0, 1 and 2 and saves it at once, so hasSavedGame becomes true.
        if (PlayerPrefs.HasKey(ARMY)) {
            army = new Army(PlayerPrefs.GetString(ARMY));
        } else {
            army = new Army();
            army.AddCreature(0, 20);
            army.AddCreature(1, 10);
            army.AddCreature(2, 5);
            PlayerPrefs.SetString(ARMY, army.Pack());
        }
        // From here on every army change is written back to PlayerPrefs through OnArmyUpdated.
        army.onArmyUpdated += OnArmyUpdated;
    }

    private void OnArmyUpdated(Army army)
    {
        PlayerPrefs.SetString(ARMY, army.Pack());
    }

    /// <summary>
    /// With test set, this only reports whether the player can afford value and leaves money and
    /// events untouched; on failure nothing changes either way.
    /// </summary>
    public bool Payment(int value, bool test = false)
    {
        if (money >= value) {
            if (!test) {
                money -= value;
                if (onMoneyUpdated != null)
                    onMoneyUpdated(this, money);
            }
            return true;
        }
        return false;
    }

    /// <summary>
    /// Returns the unpaid remainder: with money 30 and value 50, money becomes 0 and 20 is
    /// returned. The money event fires in both branches.
    /// </summary>
    public int ForcePayment(int value)
    {
        if (money >= value) {
            money -= value;
            if (onMoneyUpdated != null)
                onMoneyUpdated(this, money);
            return 0;
        } else {
            var result = value - money;
            money = 0;
            if (onMoneyUpdated != null)
                onMoneyUpdated(this, money);
            return result;
        }
    }

    public void IncreaseMoney(int value)
    {
        // The result is clamped to 0..9999, so a negative value can reduce money but never below
        // zero; the event fires even when the clamp leaves money unchanged.
        money = Mathf.Clamp(money + value, 0, MONEY_LIMIT);

        if (onMoneyUpdated != null)
            onMoneyUpdated(this, money);
    }

    public bool CheckCreature(int type)
    {
        return army.CheckTroop(type);
    }

    public void AddCreature(int type, int count)
    {
        army.AddCreature(type, count);
    }

    /// <summary>
    /// Join, Attack, Enter, Take and Use only raise their events; all of the actual game logic
    /// lives in the subscribers.
    /// </summary>
    public void Join(Gang gang)
    {
        if (onPlayerJoin != null)
            onPlayerJoin(this, gang);
    }

    public void Attack(Enemy enemy, Vector3 point)
    {
        if (onPlayerAttacked != null)
            onPlayerAttacked(this, enemy, point);
    }

    public void Enter(InteractiveElement element)
    {
        if (onPlayerEntered != null)
            onPlayerEntered(this, element);
    }

    public void Take(InteractiveElement element)
    {
        if (onPlayerTook != null)
            onPlayerTook(this, element);
    }

    public void Use(InteractiveElement element)
    {
        if (onPlayerUsed != null)
            onPlayerUsed(this, element);
    }

    public void LoadBattle(Enemy enemy)
    {
        // The static battle settings must be set before the level loads, so the battle scene can
        // read them when it starts.
        BattleScenario.siege = (enemy.type == Enemy.Type.Castle);
        BattleScenario.setting = enemy.setting;
        EnemyBattleController.InitEnemy(enemy);

        if (onPlayerExited != null)
            onPlayerExited(this);

        Game.LoadLevel("Battle");
    }

    /// <summary>
    /// Records the outcome in the saved state; on defeat the saved army is replaced by peasants and
    /// the siege weapon is lost, and then the scenario map is reloaded.
    /// </summary>
    public void BattleComplete(bool victory)
    {
        if (victory)
            state = State.Victory;
        else {
            DismissArmy();
            state = State.Defeat;
        }

        Game.LoadLevel(WorldScenario.GetMapName(scenario));
    }

    public void Surrender()
    {
        state = State.Surrender;
        Game.LoadLevel(WorldScenario.GetMapName(scenario));
    }

    public void Quit()
    {
        if (onPlayerExited != null)
            onPlayerExited(this);

        Game.LoadMainMenu();
    }

    /// <summary>
    /// OnEnable and OnDisable measure this object's active time with the real-time clock and add it
    /// to the shared Game.time total.
    /// </summary>
    void OnEnable()
    {
        time = Time.realtimeSinceStartup;
    }

    void OnDisable()
    {
        Game.time += Time.realtimeSinceStartup - time;
    }

    /// <summary>
    /// The exited event is raised on both pause and resume; pausing adds the elapsed time, and
    /// resuming restarts the measurement so paused time is not counted.
    /// </summary>
    void OnApplicationPause(bool pause)
    {
        if (onPlayerExited != null)
            onPlayerExited(this);

        if (pause) {
            Game.time += Time.realtimeSinceStartup - time;
        }
        else {
            time = Time.realtimeSinceStartup;
        }
    }

    void OnApplicationQuit()
    {
        if (onPlayerExited != null)
            onPlayerExited(this);
    }

    public void ResetState()
    {
        battleExp = 0;
        state = State.None;
    }

    /// <summary>
    /// Only the saved army string is overwritten here; the army field in memory is not replaced.
    /// </summary>
    private void DismissArmy()
    {
        PlayerPrefs.SetString(ARMY, Army.peasants.Pack());
        siegeWeapon = false;
    }

    public void AddExperience(int value)
    {
        var oldRank = rank;

        // Clamping at 28000 (the last threshold) caps the rank at 7, and the rank event fires only
        // when the rank goes up.
        exp = Mathf.Clamp(exp + value, 0, rankExpTable[rankExpTable.Length - 1]);

        if (rank > oldRank) {
            if (onRankUpdated != null)
                onRankUpdated(this);
        }
    }

    public void AddScore(int value)
    {
        score += value;
    }

    /// <summary>
    /// Scales by the difficulty multiplier and rounds; for example, value 10 at difficulty 1 gives
    /// 1.5 × 10 = 15.
    /// </summary>
    public int CalculateScore(int value)
    {
        return Mathf.RoundToInt(multiplier * value);
    }

    public void AddGrailMapPieces(int value = 1)
    {
        var pieces = grailMap;
        var open = false;
        var indices = new System.Collections.Generic.List<int>();
        // Collects the indices of the 25 piece bits still unset, in ascending order.
        for (int i = 0; i < GRAIL_MAP_PIECES; i++)
        {
            if ((pieces & (1 << i)) == 0)
            {
                indices.Add(i);
            }
        }

        // While more than one piece is missing, the highest missing index is held back, so the
        // final piece can only be granted once it is the last one left, and only then is open set.
        if (indices.Count > 1)
        {
            indices.RemoveAt(indices.Count - 1);
        }
        else if (indices.Count == 1)
        {
            open = true;
        }

        while (value > 0)
        {
            if (indices.Count > 0)
            {
                // Picks randomly among the lowest five remaining candidates; with pieces 20..24
                // missing, 24 is withheld and one of 20..23 is chosen.
                var j = UnityEngine.Random.Range(0, Mathf.Min(indices.Count, MAX_RANDOM_PIECES));
                // Adding the bit works as setting it, because every candidate index is known to be
                // unset.
                pieces += (1 << (indices[j] & 31));
                indices.RemoveAt(j);
                value--;
            }
            else
            {
                break;
            }
        }
        PlayerPrefs.SetInt(GRAIL, pieces);

        if (open && onGrailMapOpened != null)
        {
            onGrailMapOpened(this);
        }
    }

    public bool GetArtifact(int type)
    {
        // Tests the artifact's bit in the stored mask; for example, type 3 checks bit value 8.
        return (artifacts & (1 << type)) > 0;
    }

    public bool GetArtifact(ArtifactType type)
    {
        return GetArtifact((int)type);
    }

    public void AddArtifact(ArtifactType type)
    {
        AddArtifact((int)type);
    }

    public void AddArtifact(int type)
    {
        // The bit is added only when it is still unset, so adding it again cannot carry into
        // another artifact's bit.
        if (!GetArtifact(type))
        {
            var value = artifacts;
            value += (1 << (type & 31));
            PlayerPrefs.SetInt(ATRIFACTS, value);
        }
    }

    public void AddScroll(string scroll, int count = 1)
    {
        var value = GetScrollCount(scroll) + count;
        // Scroll counts are kept under separate keys for each profile id and scroll name, starting
        // from 0 when the key is absent.
        PlayerPrefs.SetInt(string.Format(SCROLL_FORMAT, id, scroll), value);
    }

    public int GetScrollCount(string scroll)
    {
        return PlayerPrefs.GetInt(string.Format(SCROLL_FORMAT, id, scroll), 0);
    }

    public void UseScroll(string scroll)
    {
        // Writes back the stored count minus one, with no lower bound checked here.
        var value = GetScrollCount(scroll) - 1;
        PlayerPrefs.SetInt(string.Format(SCROLL_FORMAT, id, scroll), value);
    }
}
