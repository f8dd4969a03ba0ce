/*
 * Base for a battle side: spawn points, creature count, creature creation and victory or defeat
 * hooks for subclasses to override, plus cached lookups of the battlefield world and scenario. The
 * faction name is the GameObject's tag, which BattleScenario compares with each unit's faction.
 */
using UnityEngine;

public class FactionController : MonoBehaviour {

    public Transform[] spawnPoints;

    protected float meleeAttackRange { get { return 3f; } }

    private BattlefieldWorld worldReference;
    protected BattlefieldWorld world {
        get {
            if (worldReference == null) {
                worldReference = (BattlefieldWorld)World.Find();
            }
            return worldReference;
        }
    }

    private BattleScenario battleScenarioReference;
    protected BattleScenario battleScenario {
        get {
            if (battleScenarioReference == null) {
                battleScenarioReference = BattleScenario.Find();
            }
            return battleScenarioReference;
        }
    }

    public string faction {
        get { return tag; }
    }

    /// <summary>
    /// With the base GetCreature returning null, Side.Init adds no units for a plain controller
    /// despite this count.
    /// </summary>
    public virtual int GetCreatureCount() {
        return 5;
    }

    public virtual Creature GetCreature(int index, BattleFieldBlock block) {
        return null;
    }

    /// <summary>
    /// Wraps with modulo, so with 3 spawn points index 4 uses point 1.
    /// </summary>
    public virtual Vector3 GetSpawnPoint(int index) {
        return spawnPoints[index % spawnPoints.Length].position;
    }

    /// <summary>
    /// Example: speed 3 gives 7.
    /// </summary>
    protected float GetRangeFromSpeed(int speed) {
        return (2f * speed + 1);
    }

    public virtual void Victory() { }
    public virtual void Defeat() { }

    private void OnDrawGizmosSelected() {
        Gizmos.color = Color.yellow;
        for (int i = 0; i < spawnPoints.Length; i++) {
            if (spawnPoints[i] != null) {
                Gizmos.DrawWireCube(spawnPoints[i].position, Vector3.one * 0.25f);
            }
        }
    }
}
