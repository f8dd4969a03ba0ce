/*
 * Runs a turn-based battle between two sides. Start lays out the battlefield setting and an
 * optional catapult, chosen by values saved under the player's id, gathers units from both sides
 * and sorts them by initiative, then starts turns after a short delay or after the first-time tips
 * dialog. Each session copies the catapult and the sorted units into queue; units act from its
 * front, dead ones are skipped, and an empty queue starts a new session. Every finished turn calls
 * back into NextTurn until one side has no living units.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

public class BattleScenario : MonoBehaviour {

    #region Singletone
    private static BattleScenario battleScenarioReference;

    public static BattleScenario Find() {
        if (battleScenarioReference == null) {
            battleScenarioReference = (BattleScenario)FindObjectOfType(typeof(BattleScenario));
        }

        return battleScenarioReference;
    }
    #endregion

    /// <summary>
    /// One faction in the battle, named by its controller's tag.
    /// </summary>
    [System.Serializable]
    public class Side {
        public FactionController factionController;
        
        public string faction {
            get { return factionController.faction; }
        }

        /// <summary>
        /// Asks the controller for a creature on the block at each spawn point; null results are
        /// skipped, so a side may add fewer units than GetCreatureCount.
        /// </summary>
        public void Init(List<Unit> units) {

            int count = factionController.GetCreatureCount();

            var world = (BattlefieldWorld)World.Find();

            for (int i = 0; i < count; i++) {
                var block = world.GetBlock<BattleFieldBlock>(factionController.GetSpawnPoint(i));
                var creature = factionController.GetCreature(i, block);
                if (creature != null) {
                    units.Add(creature);
                }
            }
            
        }
    }

    /// <summary>
    /// Keys include Player.id so each player's battle choice is stored separately.
    /// </summary>
    private static string SIEGE {
        get {
            return string.Format("player.{0}.scenario.siege", Player.id);
        }
    }

    private static string SETTING {
        get {
            return string.Format("player.{0}.scenario.setting", Player.id);
        }
    }

    private const float START_DELAY = 0.5f;

    private const string TIPS = "battle.tips";

    public List<Unit> units;

    public List<Unit> queue;
    public Unit activeUnit;

    public Side sideA;
    public Side sideB;

    public Turn turn;

    public bool finished;

    /// <summary>
    /// True once the tips dialog has been closed; unlike siege and setting, this key is shared by
    /// all players.
    /// </summary>
    public bool tips { get { return PlayerPrefs.GetInt(TIPS, 0) > 0; } set { PlayerPrefs.SetInt(TIPS, value ? 1: 0); } }

    public static int setting { get { return PlayerPrefs.GetInt(SETTING, 0); } set { PlayerPrefs.SetInt(SETTING, value); } }

    public static bool siege { get { return PlayerPrefs.GetInt(SIEGE, 0) > 0; } set { PlayerPrefs.SetInt(SIEGE, value ? 1 : 0); } }

    public event Action<BattleScenario> onNextSession;

    public BattleSetting[] settings;

    public Transform catapultSpawnLocation;

    public Catapult catapultPrefab;
    private Catapult catapult;

    void Start () {
        // setting must be a valid index into settings; the Gang menu entry saves 1 and the Siege
        // entry saves 2.
        settings[setting].Init();

        if (siege) {
            catapult = catapultPrefab.Instantiate<Catapult>(catapultSpawnLocation.position, catapultSpawnLocation.rotation);
        }
        
        sideA.Init(units);
        sideB.Init(units);

        // Sorted once here; every session's queue reuses this order.
        units.Sort(new Unit.InitiativeComparer());

        turn.onFinished += OnTurnFinished;

        if (tips) {
            // Invoke calls NextTurn by name after START_DELAY seconds.
            Invoke("NextTurn", START_DELAY);
        } else {
            var hud = UIController.Find<BattleHUD>();
            hud.tipsDialog.onClosed += OnDialogClosed;
            hud.tipsDialog.Show();
        }

        BackgroundSoundManager.PlayBattleTheme();
    }

    private void OnDialogClosed(Dialog dialog) {
        dialog.onClosed -= OnDialogClosed;
        tips = true;
        NextTurn();
    }
    
    /// <summary>
    /// Puts the active unit back at the front of the queue so the next NextTurn picks it again, and
    /// hands back the shared turn.
    /// </summary>
    public Turn CatchTurn() {
        queue.Insert(0, activeUnit);
        return turn;
    }

    /// <summary>
    /// When the queue has no living unit it is refilled, catapult first, and the session number
    /// rises before recursing. The recursion ends because a false IsBattleFinish means each side
    /// still has a living unit in units.
    /// </summary>
    private void NextTurn() {
        if (!IsBattleFinish()) {
            activeUnit = GetNextUnit();
            if (activeUnit != null) {
                activeUnit.StartTurn(turn);
            } else {

                queue.Clear();

                if (catapult != null) {
                    queue.Add(catapult);
                }

                queue.AddRange(units);
                turn.session++;

                if (onNextSession != null) {
                    onNextSession(this);
                }

                NextTurn();
            }
        } else {
            BackgroundSoundManager.StopTheme();
        }
    }

    private Unit GetNextUnit() {
        while (queue.Count > 0) {
            var unit = queue[0];
            queue.RemoveAt(0);
            if (unit.alive) {
                return unit;
            }
        }
        return null;
    }

    /// <summary>
    /// Lets every living unit react to the finished turn before the next one starts.
    /// </summary>
    private void OnTurnFinished(Turn turn) {
        for (int i = 0; i < units.Count; i++) {
            if (units[i].alive) {
                units[i].OnTurnFinished(turn);
            }
        }

        NextTurn();
    }

    public void Finished() {
        BackgroundSoundManager.StopTheme();
    }

    /// <summary>
    /// Units of neither faction are ignored. Side A is checked first, so if both sides are empty
    /// side A is the loser; the outcome callbacks run on every call that returns true.
    /// </summary>
    private bool IsBattleFinish() {

        int sideACount = 0;
        int sideBCount = 0;

        for (int i = 0; i < units.Count; i++) {
            var unit = units[i];
            if (unit.faction == sideA.faction) {
                if (unit.alive) sideACount++;
                continue;
            } 
            
            if (unit.faction == sideB.faction) {
                if (unit.alive) sideBCount++;
                continue;
            }
            
        }

        if (sideACount == 0) {
            sideA.factionController.Defeat();
            sideB.factionController.Victory();

            return true;
        }

        if (sideBCount == 0) {
            sideA.factionController.Victory();
            sideB.factionController.Defeat();

            return true;
        }

        return false;
    }

    /// <summary>
    /// Editor context menu entries that save the siege flag and setting index for the next battle.
    /// </summary>
    [ContextMenu("Siege")]
    private void Siege() {
        siege = true;
        setting = 2;
    }

    [ContextMenu("Gang")]
    private void Gang() {
        siege = false;
        setting = 1;
    }
}
