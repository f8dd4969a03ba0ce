/*
 * Turns the player's world-map events into HUD dialogs and follow-up actions, and pays the army
 * each week. Start subscribes to Player, WorldTime, HUD and hero events, then resumes from
 * player.state: a fresh or restored session, a lost or surrendered battle, or a won battle whose
 * reward depends on the enemy type. Enter, Take and Attack requests go into a queue that runs one
 * state at a time, and each dialog's close handler ends its state so the next one starts. Fields
 * such as item, place, enemy, reward and artifact carry data from a request to the handler that
 * runs when its dialog closes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PlayerController : MonoBehaviour {
    /// <summary>
    /// Static events raised after a chest is opened, a castle or crypt is captured, or a castle's
    /// contract is completed; listeners receive this controller.
    /// </summary>
    public static event Action<PlayerController> onChestTaken;
    public static event Action<PlayerController> onCaslteCaptured;
    public static event Action<PlayerController> onCryptCaptured;
    public static event Action<PlayerController> onContractCompleted;

    /// <summary>
    /// Kinds of queued interaction; each entry in states is started by StartState and removed by
    /// EndState.
    /// </summary>
    public enum State {
        Attack,
        Take,
        Enter
    }

    private const string MESSAGE = "Message";
    private const string MORALE_TEXT = "You are haven't have enough money to pay your army. Morale of your army is decreased.";
    private const string LEFT_TEXT ="You don't have enough money to pay your army. Some troops left your army.";
    private const string QUIT = "Quit";
    private const string COMFIRM_TEXT = "Do you really want to quit to Main Menu?";
    private const string JOIN = "Join";
    private const string JOIN_FORMAT = "{0} {1}, desires of greatest glory, wish to join your.";

    public Player player;
    public HeroController heroController;

    /// <summary>
    /// Pending interactions in arrival order; only states[0] is running, and a new entry starts at
    /// once only when the list was empty.
    /// </summary>
    public List<State> states = new List<State>();
    private HUD hud;
    private WorldScenario scenario;

    private int rank;
    /// <summary>
    /// Gold granted by the victory dialogs, set in Start from the gang or castle (plus any
    /// completed contract) and paid out when the dialog closes.
    /// </summary>
    private int reward;
    private Artifact artifact;

    /// <summary>
    /// item feeds the Take state, place feeds the Enter state, and gang is the gang whose join
    /// offer is being asked about; items and places hold the elements of requests still queued.
    /// </summary>
    private InteractiveElement item;
    private InteractiveElement place;
    private Queue<InteractiveElement> items = new Queue<InteractiveElement>();
    private Queue<InteractiveElement> places = new Queue<InteractiveElement>();
    private Gang gang;

    /// <summary>
    /// Target and world position of the pending attack, set by OnPlayerAttacked or by entering an
    /// undefeated castle or crypt, and read by StartState(Attack) and OnAttackDialogApplied.
    /// </summary>
    private Enemy enemy;
    private Vector3 enemyPosition;

    #region Singletone
    private static PlayerController controllerReference;

    /// <summary>
    /// Searches the scene only while the cached reference is null, so later calls reuse the same
    /// instance.
    /// </summary>
    public static PlayerController Find() {
        if (controllerReference == null) {
            controllerReference = (PlayerController)FindObjectOfType(typeof(PlayerController));
        }
        return controllerReference;
    }
    #endregion

    void Start() {
        scenario = WorldScenario.Find();

        player.onPlayerEntered += OnPlayerEntered;
        player.onPlayerTook += OnPlayerTook;
        player.onPlayerAttacked += OnPlayerAttacked;
        player.onPlayerJoin += OnPlayerJoin;
        player.onMoneyUpdated += OnMoneyUpdated;
        player.onRankUpdated += OnRankUpdated;

        var worldTime = WorldTime.Find();
        worldTime.onNextWeek += OnNextWeek;

        hud = UIController.Find<HUD>();

        // Seeds the status bar with the current money; later changes arrive through
        // OnMoneyUpdated.
        hud.playerStatusBar.money = player.money;

        hud.onExitClicked += OnExitClicked;
        hud.settingsDialog.onExitButtonClicked += OnExitClicked;
        hud.settingsDialog.onSensitivityUpdated += OnSensitivityUpdated;

        heroController.onHeroClicked += OnHeroClicked;

        BackgroundSoundManager.PlayWorldTheme();

        // Picks up where the previous scene left off; for Defeat, Surrender and Victory,
        // player.ResetState is called by the dialog handlers once the outcome has been applied.
        switch(player.state) {

            case Player.State.None: {
                    heroController.RestoreHero();

                    // The capital dialog is shown only until player.intro is set, which happens
                    // the first time it is closed.
                    if (player.intro) {
                        hud.Show();
                    } else {
                        hud.capitalDialog.onClosed += OnCapitalDialogClosed;
                        hud.capitalDialog.Show();
                    }
                    break;
                }
                
            case Player.State.Defeat: 
            case Player.State.Surrender:
                // Both losing outcomes respawn the hero and share one close handler; only Defeat
                // also advances the hero a week there.
                heroController.RespawnHero();
                hud.defeatDialog.onClosed += OnDefeatDialogClosed;
                hud.defeatDialog.Show();
                break;

            case Player.State.Victory: {
                    heroController.RestoreHero();
                    
                    // This local shadows the enemy field; it is the beaten enemy stored on the
                    // player.
                    var enemy = player.enemy;
                    switch (enemy.type) {
                        
                        case Enemy.Type.Gang: {
                                reward = GangSpawner.GetReward(enemy.id);
                                
                                hud.rewardDialog.onClosed += OnRewardTaken;
                                hud.rewardDialog.ShowReward(reward);
                                break;
                            }

                        case Enemy.Type.Castle:  {
                                Castle castle = InteractiveElement.Find<Castle>(enemy.id);
                                
                                reward = castle.reward;

                                // The contract matches by name: with castle.reward 500 and
                                // contract reward 200 the player receives 700, and on close both
                                // the castle and contract events fire.
                                if (castle.contract != null && player.contract == castle.contract.name) {
                                    castle.contract.completed = true;
                                    reward += castle.contract.reward;
                                
                                    hud.congratulationDialog.Show(castle, castle.contract);
                                    hud.congratulationDialog.onClosed += OnContractDialogClosed;
                                
                                } else {
                                    hud.congratulationDialog.onClosed += OnCongratulationDialogClosed;
                                    hud.congratulationDialog.Show(castle);
                                }
                                
                                break;
                            }

                        case Enemy.Type.Crypt: {
                                Crypt crypt = InteractiveElement.Find<Crypt>(enemy.id);

                                artifact = crypt.artifact;

                                // Both branches close through OnArtifactTaken, which grants the
                                // artifact when there is one and otherwise one grail map piece.
                                if (artifact != null) {
                                    hud.rewardDialog.onClosed += OnArtifactTaken;
                                    hud.rewardDialog.ShowArfifact(artifact);
                                } else {
                                    hud.rewardDialog.onClosed += OnArtifactTaken;
                                    hud.rewardDialog.ShowMapPiece();
                                }
                                 break;
                            }
                    }
                    break;
                }
        }
    }

    /// <summary>
    /// Stops the hero's current action and asks whether the gang's traitor troop may join; the
    /// answer arrives through one of the two handlers below.
    /// </summary>
    private void OnPlayerJoin(Player player, Gang gang) {
        heroController.Interrupt();

        this.gang = gang;

        hud.confirmDialog.onConfirmed += OnJoinConfirmed;
        hud.confirmDialog.onClosed += OnJoinDenied;
        
        Creature creature = CreatureResource.GetCreatureByIndex(gang.traitor.type);
        hud.confirmDialog.Show(JOIN, string.Format(JOIN_FORMAT, gang.traitor.size, creature.name));
    }

    private void OnJoinConfirmed(ConfirmDialog dialog) {
        // Both handlers are removed before Close so closing the dialog doesn't also run
        // OnJoinDenied.
        dialog.onConfirmed -= OnJoinConfirmed;
        dialog.onClosed -= OnJoinDenied;

        player.AddCreature(gang.traitor.type, gang.traitor.count);
        gang.Dismiss();
        
        dialog.Close();
    }

    /// <summary>
    /// Closing the dialog without confirming counts as refusal, and the gang then attacks.
    /// </summary>
    private void OnJoinDenied(Dialog dialog) {
        ((ConfirmDialog)dialog).onConfirmed -= OnJoinConfirmed;
        dialog.onClosed -= OnJoinDenied;

        gang.Attack(true);
    }

    private void OnRankUpdated(Player player) {
        SoundManager.PlayClip(SoundManager.Clip.Notify);
        // Shows the new title together with the weekly salary for the new rank.
        hud.newRankDialog.Show(player.title, scenario.GetWeekSalary(player.rank));
    }

    private void OnCapitalDialogClosed(Dialog dialog) {
        dialog.onClosed -= OnCapitalDialogClosed;
        player.intro = true;
        hud.Show();
    }

    private void OnHeroClicked(HeroController heroController, Hero hero) {
        hud.ShowHeroInfo();
    }

    private void OnSensitivityUpdated(SettingsDialog dialog, float value) {
        heroController.dynamicCamera.SetSensitivity(value);
    }

    /// <summary>
    /// The HUD exit button first opens settings, filled with the camera's sensitivity range and
    /// current rate; the settings dialog's own exit button leads to the quit confirmation below.
    /// </summary>
    private void OnExitClicked(HUD hud) {
        var min = heroController.dynamicCamera.sensitivityRange.min;
        var max = heroController.dynamicCamera.sensitivityRange.max;
        var value = heroController.dynamicCamera.sensitivityRate;

        hud.settingsDialog.Show(min, max, value);
    }

    private void OnExitClicked(SettingsDialog settingsDialog) {
        hud.confirmDialog.onConfirmed += OnExitConfirmed;
        hud.confirmDialog.onClosed += OnExitCanceled;
        hud.confirmDialog.Show(QUIT, COMFIRM_TEXT);
    }

    /// <summary>
    /// Cancelling detaches both handlers before closing, so a later use of the shared confirm
    /// dialog doesn't quit the game.
    /// </summary>
    private void OnExitCanceled(Dialog dialog) {
        ((ConfirmDialog)dialog).onConfirmed -= OnExitConfirmed;
        dialog.onClosed -= OnExitCanceled;

        dialog.Close();
    }

    private void OnExitConfirmed(ConfirmDialog dialog) {
        dialog.onConfirmed -= OnExitConfirmed;
        dialog.onClosed -= OnExitCanceled;

        player.Quit();
    }

    /// <summary>
    /// player.week guards against paying a week twice. Income is rank salary plus bonus plus castle
    /// tax, and the fee is each non-empty troop's count times its creature fee.
    /// </summary>
    private void OnNextWeek(WorldTime worldTime) {
        var weeks = worldTime.weeks;
        if (player.week < weeks) {
            player.week = weeks;

            // Pay the Army
            int salary = scenario.GetWeekSalary(player.rank) + player.bonus;
            int taxes = scenario.GetWeekCastleTax(player.castles);
            int fees = 0;

            // Example: a troop of 3 with fee 2 and a troop of 10 with fee 1 give fees of 16.
            foreach (var _troop in player.army.troops) {
                if (_troop.count > 0) {
                    var _creature = CreatureResource.GetCreatureByIndex(_troop.type);
                    fees += _troop.count * _creature.fee;
                }
            }

            // Example: salary 100, taxes 30, fees 150 give -20, so 20 must be paid; a sum of
            // exactly 0 also takes the payment branch.
            int sum = salary + taxes - fees;

            if (sum > 0) {
                player.IncreaseMoney(sum);

                hud.weeklyReport.Show(weeks, salary, taxes, -fees, sum);
            } else {
                // ForcePayment is asked for the shortfall; a positive result is treated as the
                // amount still to recover by dismissing troops, otherwise the normal report is
                // shown.
                int balance = player.ForcePayment(Mathf.Abs(sum));
                if (balance > 0) {

                    // Works on a sorted copy so dismissing troops from the army doesn't disturb
                    // the loop.
                    var bankrupt = new List<Army.Troop>(player.army.troops);

                    bankrupt.Sort(new Army.Troop.FeeComparer());
                    
                    while (balance > 0 && bankrupt.Count > 0) {
                        Army.Troop troop = bankrupt[0];
                        
                        int fee = CreatureResource.GetCreatureByIndex(troop.type).fee;
                        if (fee > 0) {
                            // If the troop is worth more than the balance plus one creature, only
                            // ceil(balance/fee) leave: count 10, fee 5, balance 12 gives 45 > 12,
                            // so 3 leave and the balance becomes 0. Otherwise the whole troop
                            // goes: count 2, fee 5, balance 12 leaves a balance of 2 for the next
                            // troop.
                            if ((troop.count * fee) - fee > balance) {
                                // remove some of the Troop
                                player.army.RemoveCreature(troop.type, Mathf.CeilToInt((float)balance / fee));
                                balance = 0;
                            } else {
                                balance -= troop.count * fee;
                                player.army.Dismiss(troop);
                            }
                        }
                        // Troops whose fee is 0 are dropped from the list without changing the
                        // balance.
                        bankrupt.RemoveAt(0);
                    }

                    // Any dismissal shows this message instead of the weekly report.
                    hud.messageDialog.Show(MESSAGE, LEFT_TEXT);
                
                } else {
                    hud.weeklyReport.Show(weeks, salary, taxes, -fees, sum);
                }

                
            }
        }
    }

    #region Sequence
    /// <summary>
    /// Queues a state and starts it only if nothing else was running; otherwise EndState starts it
    /// later.
    /// </summary>
    private void AddState(State state) {
        states.Add(state);
        if (states.Count == 1) {
            // Start the State;
            StartState(states[0]);
        }
    }

    /// <summary>
    /// Each Enter and Take branch opens a dialog whose close handler must call EndState, or the
    /// queue stalls; Attack instead moves the hero and loads the battle.
    /// </summary>
    private void StartState(State state) {
        
        switch(state) {
            case State.Attack: {
                    SoundManager.PlayClip(SoundManager.Clip.Horn);
                    heroController.Attack(enemyPosition);
                    player.LoadBattle(enemy);
                    break;
                }

            case State.Enter: {
                    SoundManager.PlayClip(SoundManager.Clip.OpenDoor);
                    place = places.Dequeue();

                    // place is tested against each type in turn; the first match opens its dialog
                    // and breaks, and an element of none of these types leaves the state running.
                    if (place is Town) {
                        var town = place as Town;

                        hud.townDialog.onClosed += OnDialogClosed;
                        hud.townDialog.Show(town);
                        break;
                    }

                    if (place is Barrack) {
                        var barrack = place as Barrack;

                        hud.recruitDialog.onClosed += OnDialogClosed;
                        hud.recruitDialog.Show(barrack);

                        break;
                    }


                    if (place is Castle) {
                        Castle castle = place as Castle;

                        // A defeated castle or crypt acts as a barrack; an undefeated one stores
                        // its enemy and offers an attack, which for castles includes the player's
                        // siege weapon.
                        if (castle.defeated) {
                            hud.recruitDialog.onClosed += OnDialogClosed;
                            hud.recruitDialog.Show(castle.barrack);
                        } else {

                            enemy = castle.enemy;
                            enemyPosition = castle.position;

                            hud.attackDialog.Show(castle, player.siegeWeapon);
                            hud.attackDialog.onClosed += OnDialogClosed;
                            // Applying the attack ends Enter through OnAttackDialogApplied;
                            // closing without applying ends it through OnDialogClosed.
                            hud.attackDialog.onApplied += OnAttackDialogApplied;
                        }

                        break;
                    }


                    if (place is Crypt) {
                        Crypt crypt = place as Crypt;

                        if (crypt.defeated) {
                            hud.recruitDialog.onClosed += OnDialogClosed;
                            hud.recruitDialog.Show(crypt.barrack);
                        } else {

                            enemy = crypt.enemy;
                            enemyPosition = crypt.position;

                            hud.attackDialog.Show(crypt);
                            hud.attackDialog.onClosed += OnDialogClosed;
                            hud.attackDialog.onApplied += OnAttackDialogApplied;
                        }

                        break;
                    }

                    if (place is MagicGuild) {
                        MagicGuild guild = place as MagicGuild;
                        
                        hud.magicGuildDialog.onClosed += OnDialogClosed;
                        hud.magicGuildDialog.Show(guild.scrolls);

                        break;
                    }

                    if (place is Capital) {
                        Capital capital = place as Capital;

                        hud.capitalDialog.onClosed += OnDialogClosed;
                        hud.capitalDialog.Show(capital);
                        
                        break;
                    }


                    break;
                }

            case State.Take: {
                    SoundManager.PlayClip(SoundManager.Clip.OpenChest);
                    item = items.Dequeue();

                    if (item is Chest) {
                        Chest chest = item as Chest;

                        hud.rewardDialog.onClosed += OnCheshTaken;

                        // A chest holds either a scroll or gold, and OnCheshTaken repeats this
                        // check to decide what to grant.
                        if (chest.scroll != null) {
                            hud.rewardDialog.ShowScroll(chest.scroll);
                        } else {

                            hud.rewardDialog.ShowGoldChest(chest.gold);
                        }
                        break;
                    }
                    

                    if (item is MapPiece) {
                        hud.rewardDialog.onClosed += OnMapPieceTaken;
                        hud.rewardDialog.ShowMapPiece();

                        break;
                    }
                    break;
                }
        }
    }

    /// <summary>
    /// Grants the map piece only once the reward dialog is closed, then ends Take so the next
    /// queued state can start.
    /// </summary>
    private void OnMapPieceTaken(Dialog dialog) {
        dialog.onClosed -= OnMapPieceTaken;

        MapPiece mapPiece = (MapPiece)item;

        mapPiece.Take();        
        player.AddGrailMapPieces(1);
        
        EndState(State.Take);
    }

    private void OnCheshTaken(Dialog dialog) {
        dialog.onClosed -= OnCheshTaken;

        Chest chest = (Chest)item;

        if (chest.scroll != null) {
            player.AddScroll(chest.scroll.name, 1);
        } else {
            player.IncreaseMoney(chest.gold);
        }

        // The chest is opened after its contents are granted, and Take ends before listeners are
        // notified.
        chest.Open();

        EndState(State.Take);

        if (onChestTaken != null) {
            onChestTaken(this);
        }
    }

    private void OnDialogClosed(Dialog dialog) {
        dialog.onClosed -= OnDialogClosed;
        hud.attackDialog.onApplied -= OnAttackDialogApplied;

        EndState(State.Enter);
    }

    /// <summary>
    /// List.Remove drops the first matching entry, which is the running state when the caller ends
    /// the current one; whatever is now first then starts.
    /// </summary>
    private void EndState(State state) {
        states.Remove(state);
        if (states.Count > 0) {
            StartState(states[0]);
        }
    }

    /// <summary>
    /// Counts the death, still grants the battle experience, and clears the player's state.
    /// </summary>
    private void OnDefeatDialogClosed(Dialog dialog) {
        dialog.onClosed -= OnDefeatDialogClosed;

        player.deaths++;
        player.AddExperience(player.battleExp);

        if (player.state == Player.State.Defeat) {
            heroController.NextWeek();
        }

        player.ResetState();
    }
    
    #endregion

    private void OnPlayerTook(Player player, InteractiveElement element) {
        items.Enqueue(element);

        AddState(State.Take);
    }

    private void OnPlayerEntered(Player player, InteractiveElement element) {
        places.Enqueue(element);

        AddState(State.Enter);
    }

    /// <summary>
    /// Enter is ended before player.Attack, so the queue no longer holds the visit when the attack
    /// goes ahead; both dialog handlers are removed first, so a later visit adds them once.
    /// </summary>
    private void OnAttackDialogApplied(AttackDialog attackDialog) {
        attackDialog.onApplied -= OnAttackDialogApplied;
        attackDialog.onClosed -= OnDialogClosed;
        EndState(State.Enter);

        player.Attack(enemy, enemyPosition);
    }

    private void OnMoneyUpdated(Player player, int money) {
        hud.playerStatusBar.money = money;
    }

    /// <summary>
    /// A castle won without a matching contract adds a castle, the reward and experience, resets
    /// state, then notifies listeners.
    /// </summary>
    private void OnCongratulationDialogClosed(Dialog dialog) {
        dialog.onClosed -= OnCongratulationDialogClosed;

        player.castles++;
        player.IncreaseMoney(reward);
        player.AddExperience(player.battleExp);
        player.ResetState();

        if (onCaslteCaptured != null) {
            onCaslteCaptured(this);
        }
    }

    /// <summary>
    /// Same as the plain castle victory, plus the contract-completed event after the capture event.
    /// </summary>
    private void OnContractDialogClosed(Dialog dialog) {
        dialog.onClosed -= OnContractDialogClosed;

        player.castles++;
        player.IncreaseMoney(reward);
        player.AddExperience(player.battleExp);
        player.ResetState();

        if (onCaslteCaptured != null) {
            onCaslteCaptured(this);
        }

        if (onContractCompleted != null) {
            onContractCompleted(this);
        }
    }

    /// <summary>
    /// Gang victory pays the reward looked up from GangSpawner in Start.
    /// </summary>
    private void OnRewardTaken(Dialog dialog) {
        dialog.onClosed -= OnRewardTaken;

        player.IncreaseMoney(reward);
        player.AddExperience(player.battleExp);
        player.ResetState();
    }

    private void OnArtifactTaken(Dialog dialog) {
        dialog.onClosed -= OnArtifactTaken;

        if (artifact != null) {
            player.AddArtifact(artifact.type);
        } else {
            player.AddGrailMapPieces(1);
        }

        player.AddExperience(player.battleExp);
        player.ResetState();

        if (onCryptCaptured != null) {
            onCryptCaptured(this);
        }
    }

    private void OnPlayerAttacked(Player player, Enemy enemy, Vector3 point) {
        this.enemy = enemy;
        enemyPosition = point;

        AddState(State.Attack);
    }
}
