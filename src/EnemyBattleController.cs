/*
 * Computer-controlled side in a battle. Awake reads the Enemy record saved under a per-player key,
 * or builds a default gang, then restores its army from PlayerPrefs or generates a fresh one.
 * GetCreature spawns creatures for troops and subscribes to their turn and count events. Each turn
 * start schedules either a spell or a move after a short delay. Turn picks the reachable opponent
 * with the highest damage-per-turn estimate, then attacks in place, attacks after moving, or only
 * moves toward it; with no such opponent the creature defends.
 */
using UnityEngine;
using System.Collections.Generic;

public class EnemyBattleController : FactionController
{
    private const float TURN_DELAY = 0.25f;
    private const float MAGIC_DELAY = 0.25f;

    /// <summary>
    /// The key includes Player.id, so each player profile keeps its own pending enemy.
    /// </summary>
    private static string ENEMY { get { return string.Format("player.{0}.enemy", Player.id); } }
    
    private Creature creature = null;
    
    public CreatureResource creatureResource;
    public MagicBattleController magicBattleController;

    public Vector3 defaultRotation = Vector3.zero;
    public int defaultLevel = 1;
    public float defaultLeadership = 50;

    public Enemy enemy;

    public Army army;

    public static void InitEnemy(Enemy enemy)
    {
        // Awake later reads the record back under the same key.
        enemy.Save(ENEMY);
    }

    private void Awake()
    {
        // With no saved record the fallback is a Gang named after this GameObject, with an empty
        // army key and magic 1.
        enemy = PlayerPrefs.HasKey(ENEMY) ? Enemy.Load(ENEMY) : new Enemy(name, Enemy.Type.Gang, string.Empty, 1);

        if (PlayerPrefs.HasKey(enemy.army))
        {
            army = new Army(PlayerPrefs.GetString(enemy.army));
            // Only a restored army writes troop changes back to PlayerPrefs; a generated army is
            // not subscribed.
            army.onArmyUpdated += OnArmyUpdated;
        }
        else
        {
            ArmyGenerator generator = ArmyGenerator.Find();
            army = generator.Generate(defaultLevel, defaultLeadership);
        }

        magicBattleController.Init(this, enemy.magic);
    }

    private void OnArmyUpdated(Army army)
    {
        PlayerPrefs.SetString(enemy.army, army.Pack());
    }

    public override Creature GetCreature(int index, BattleFieldBlock block)
    {
        Army.Troop troop = army.GetTroop(index);

        if (troop != null && troop.count > 0)
        {
            Quaternion crearureRotation = Quaternion.Euler(defaultRotation);
            Creature creature = creatureResource.Instantiate(troop.type, block.position, crearureRotation);
            // Morale depends on both the troop and the creature's morale group.
            int morale = army.GetMorale(troop, creature.moraleGroup);

            // troopIndex ties the creature to its troop, so OnCreatureCountUpdated updates the
            // right entry.
            creature.troopIndex = index;
            creature.onTurnStarted += OnUnitTurnStarted;
            creature.onCountUpdated += OnCreatureCountUpdated;
            creature.Init(troop.count, faction, crearureRotation, morale);

            return creature;
        }

        return null;
    }

    private void OnCreatureCountUpdated(Creature creature, int count)
    {
        army.UpdateTroop(creature.troopIndex, count);
    }

    private void OnUnitTurnStarted(Unit unit)
    {
        // The acting creature is kept in a field because Turn and UseMagic are invoked by name
        // with no arguments.
        creature = (Creature)unit;

        // When magic is ready the turn goes to UseMagic, which does not call Turn.
        if (magicBattleController.ready)
        {
            Invoke("UseMagic", MAGIC_DELAY);
        }
        else
        {
            Invoke("Turn", TURN_DELAY);
        }
    }

    private void UseMagic()
    {
        magicBattleController.UseMagic(battleScenario.CatchTurn());
    }

    private void Turn()
    {
        List<Creature> targets = GetTargets();

        float bestDamageTurn = 0;
        Creature target = null;

        for (int i = 0; i < targets.Count; i++)
        {
            Creature creatureB = targets[i];
            // The arguments are swapped on purpose: this is the candidate's own damage per turn
            // against the acting creature, so the most threatening reachable opponent wins.
            float damagePerTurn = GetDamagePerTurn(creatureB, creature);

            if (damagePerTurn > bestDamageTurn)
            {
                // Ranged attackers and opponents already in melee range count at once; otherwise
                // the opponent must have a non-empty path.
                if (creature.attackType == AttackType.Range || Utils.IsRangeLow(creature.position, creatureB.position, meleeAttackRange))
                {
                    bestDamageTurn = damagePerTurn;
                    target = creatureB;
                }
                else
                {
                    List<Vector3> path = world.GetPath(creature.position, creatureB.position, true);

                    if (path.Count > 0)
                    {
                        bestDamageTurn = damagePerTurn;
                        target = creatureB;
                    }
                }
            }
        }

        if (target == null)
        {
            // No opponent had an estimate above zero, or none could be reached.
            creature.Defence();
        }
        else
        {
            if (creature.attackType == AttackType.Range || Utils.IsRangeLow(creature.position, target.position, meleeAttackRange))
            {
                creature.Attack(target, false);
            }
            else
            {
                List<Vector3> path = world.GetPath(creature.position, target.position, true);

                // If the path's step count (points minus one) fits within speed, the creature
                // attacks moving to path[0]. Otherwise it stops at path[Count-1-speed]; example: 8
                // points with speed 3 give index 4.
                if(path.Count - 1 <= creature.speed)
                {
                    creature.Attack(path[0], target);
                }
                else
                {
                    Vector3 point = path[path.Count - 1 - creature.speed];
                    // At the stopping point, the strongest opponent in melee range there is
                    // attacked instead of simply moving.
                    Creature around = GetTargetAround(point);

                    if (around != null)
                    {
                        creature.Attack(point, around);
                    }
                    else
                    {
                        creature.Move(path[path.Count - 1 - creature.speed]);
                    }
                }
            }
        }
    }

    public override void Defeat()
    {
        // Stores the enemy's defeat in PlayerPrefs.
        enemy.defeated = true;
    }

    public float GetDamagePerTurn(Creature creature, Creature target)
    {
        if (creature.paralyze)
        {
            // A paralyzed creature scores 0.1, which is still above zero, so it can be chosen when
            // nothing scores higher.
            return 0.1f;
        }

        if (creature.attackType == AttackType.Range || Utils.IsRangeLow(creature.position, target.position, meleeAttackRange))
        {
            return creature.damage;
        }
        else
        {
            List<Vector3> path = world.GetPath(target.position, creature.position, true);
            // Example: damage 10, a 7-point path (6 steps) and speed 3 give 10 / 2 = 5. A null
            // path or one with fewer than two points scores 0.
            return path != null && path.Count > 1 ? creature.damage / ((float)(path.Count - 1) / (float)creature.speed) : 0;
        }
    }

    private Creature GetTargetAround(Vector3 point)
    {
        List<Creature> targets = GetTargets();

        float bestDamageTurn = 0;
        Creature target = null;

        for (int i = 0; i < targets.Count; i++)
        {
            Creature creature = targets[i];

            if (Utils.IsRangeLow(point, creature.position, meleeAttackRange))
            {
                // Tired opponents count double; example: damage 5 while tired scores 10.
                float damagePerTurn = creature.damage * (creature.tired ? 2 : 1);

                if(damagePerTurn > bestDamageTurn)
                {
                    bestDamageTurn = damagePerTurn;
                    target = creature;
                }
            }
        }

        return target;
    }

    /// <summary>
    /// Builds a new list on every call: living units of this faction that are Creatures. GetTargets
    /// does the same for the other factions.
    /// </summary>
    public List<Creature> GetAllies()
    {
        List<Creature> targets = new List<Creature>();
        List<Unit> units = battleScenario.units;

        for (int i = 0; i < units.Count; i++)
        {
            Unit unit = units[i];

            if (unit.alive == true && unit.faction == faction)
            {
                Creature creature = unit as Creature;

                if (creature != null)
                {
                    targets.Add(creature);
                }
            }
        }

        return targets;
    }

    public List<Creature> GetTargets()
    {
        List<Creature> targets = new List<Creature>();
        List<Unit> units = battleScenario.units;

        for (int i = 0; i < units.Count; i++)
        {
            Unit unit = units[i];

            if (unit.alive == true && unit.faction != faction)
            {
                Creature creature = unit as Creature;

                if (creature != null)
                {
                    targets.Add(creature);
                }
            }
        }

        return targets;
    }

    /// <summary>
    /// Returns 0 when the creatures are in melee range or no path of more than one point exists;
    /// otherwise the number of steps.
    /// </summary>
    public int GetDistance(Creature creatureA, Creature creatureB)
    {
        if (Utils.IsRangeLow(creatureA.position, creatureB.position, meleeAttackRange))
        {
            return 0;
        }

        List<Vector3> path = world.GetPath(creatureA.position, creatureB.position, true);
        return path.Count > 1 ? path.Count - 1 : 0;
    }
}
