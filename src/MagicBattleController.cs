/*
 * Drives an enemy's spellcasting during a battle: it picks one scroll from the shared scroll list,
 * finds a target for it and casts it, at most castPerSession times per battle session. UseMagic
 * tries the scrolls that have been cast least often first and drops any scroll that finds no
 * useful target. The targeting helpers score creatures through the battle controller's damage,
 * distance and buff data. The comparer keeps its cast counts for the life of this component, so
 * the spell rotation carries over from one UseMagic call to the next. Init must run before any
 * other call, because it supplies the battle controller and the scroll list.
 */
using System.Collections.Generic;
using UnityEngine;

public class MagicBattleController : MonoBehaviour {

  public MagicScroll[] scrolls;

  public int magicPower;

  public int castPerSession = 1;

  private int castCount;

  public float minHealRate = 0.5f;

  private EnemyBattleController battleController;

  private BattlefieldWorld worldReference;

  private BattleScenario battleScenarioReference;

  private List<MagicScroll> activeScrolls = new List<MagicScroll>();

  private ScrollCountComparer countComparer = new ScrollCountComparer();

  protected BattlefieldWorld world {
    get {
      if (worldReference == null) {
        worldReference = (BattlefieldWorld)World.Find();
      }
      return worldReference;
    }
  }

  protected BattleScenario battleScenario {
    get {
      if (battleScenarioReference == null) {
        battleScenarioReference = BattleScenario.Find();
      }
      return battleScenarioReference;
    }
  }

  /// <summary>
  /// True only while there is magic power left and the per-session cast limit has not been reached.
  /// </summary>
  public bool ready {
    get {
      return magicPower > 0 && castCount < castPerSession;
    }
  }

  public void Init(EnemyBattleController controller, int magicPower) {
    this.magicPower = magicPower;

    this.battleController = controller;
    this.scrolls = MagicController.Find().scrolls;

    // Subscribing here is what resets castCount each session; without it ready would stay false
    // after the first castPerSession casts.
    battleScenario.onNextSession += OnNextSession;
  }

  private void OnNextSession(BattleScenario battleScenario) {
    castCount = 0;
  }

  /// <summary>
  /// Works on a copy of the scrolls so that failed candidates can be removed without touching the
  /// shared array. If no scroll can be cast, the turn is finished here instead of being left open.
  /// </summary>
  public void UseMagic(Turn turn) {
    activeScrolls.Clear();
    activeScrolls.AddRange(scrolls);

    bool done = false;
    while (activeScrolls.Count > 0) {
      MagicScroll scroll = GetRandomScroll(activeScrolls, countComparer);
      if (CastScroll(scroll, turn)) {
        countComparer.IncreaseCount(scroll);
        done = true;
        break;
      } else {
        activeScrolls.Remove(scroll);
      }
    }

    castCount++;
    if (!done) {
      turn.Finish();
    }
  }

  /// <summary>
  /// Sorts the list by ascending cast count and picks uniformly among the leading run of scrolls
  /// that share the lowest count. For example, counts [0, 0, 1] give count = 1 and Random.Range(0,
  /// 2), which picks index 0 or 1. A single-element list, or a unique minimum, returns list[0].
  /// </summary>
  private MagicScroll GetRandomScroll(List<MagicScroll> list, ScrollCountComparer comparer) {
    list.Sort(comparer);

    int count = 0;
    for (int i = 1; i < list.Count; i++) {
      if (comparer.Equel(list[i - 1], list[i])) {
        count = i;
      } else {
        break;
      }
    }

    return count > 0 ? list[Random.Range(0, count + 1)] : list[0];
  }

  /// <summary>
  /// Dispatches on the scroll's concrete type. Each branch returns true only when a target was
  /// found and Apply was called. A buff that is neither sleep nor speed drops through to the dispel
  /// check.
  /// </summary>
  private bool CastScroll(MagicScroll scroll, Turn turn) {
    DamageMagicScroll damageScroll = scroll as DamageMagicScroll;
    if (damageScroll != null) {
      Creature target = GetOptimalDamageTarget();
      if (target != null) {
        damageScroll.Apply(target, turn, this.magicPower, false);
        return true;
      }
      return false;
    }

    HealMagicScroll healScroll = scroll as HealMagicScroll;
    if (healScroll != null) {

      // The heal is used only on an ally whose injury exceeds minHealRate of the scroll's full
      // heal. For example, heal 10, healPerRank 5, magicPower 2 and rate 0.5 give a threshold of
      // (10 + 10) * 0.5 = 10.
      Creature target = GetOptimalHealAlly((healScroll.heal + healScroll.healPerRank * magicPower) * minHealRate);
      if (target != null) {
        healScroll.Apply(target, turn, this.magicPower, false);
        return true;
      }
      return false;
    }

    BuffMagicScroll buffScroll = scroll as BuffMagicScroll;
    if (buffScroll != null) {

      BuffSleep buffSleep = buffScroll.buff as BuffSleep;
      if (buffSleep != null) {
        Creature target = GetOptimalSleepTarget();
        if (target != null) {
          buffScroll.Apply(target, turn, this.magicPower, false);
          return true;
        }
        return false;
      }

      BuffSpeed buffSpeed = buffScroll.buff as BuffSpeed;
      if (buffSpeed != null) {
        Creature target = buffScroll.target == MagicTarget.Allies ? GetOptimalHasteAlly(buffSpeed) : GetOptimalSlowTarget(buffSpeed);
        if (target != null) {
          buffScroll.Apply(target, turn, this.magicPower, false);
          return true;
        }
        return false;
      }
 
    }

    DispelMagicScroll dispelScroll = scroll as DispelMagicScroll;
    if (dispelScroll != null) {
      Creature target = GetAllyForDispel();
      if (target != null) {
        dispelScroll.Apply(target, turn, this.magicPower, false);
        return true;
      }
      return false;
    }

    return false;
  }

  /// <summary>
  /// Scores every target against every ally and returns the target with the single highest
  /// damage-per-turn pair. It returns null when no pair scores above zero.
  /// </summary>
  private Creature GetOptimalDamageTarget() {
    Creature res = null;
    float maxDamage = 0f;

    List<Creature> allies = battleController.GetAllies();
    List<Creature> targets = battleController.GetTargets();
    for (int i = 0; i < targets.Count; i++) {
      Creature target = targets[i];

      for (int j = 0; j < allies.Count; j++) {
        float damage = battleController.GetDamagePerTurn(target, allies[j]);
        if (damage > maxDamage) {
          res = target;
          maxDamage = damage;
        }
      }
    }

    return res;
  }

  private Creature GetOptimalSleepTarget() {
    List<Creature> targets = battleController.GetTargets();
    // Sleep is cast only when more than one target exists, and then on the most dangerous target.
    return targets.Count > 1 ? GetOptimalDamageTarget() : null;
  }

  private Creature GetOptimalHealAlly(float minInjury = 0) {
    Creature res = null;
    float maxInjury = minInjury;

    List<Creature> allies = battleController.GetAllies();
    for (int j = 0; j < allies.Count; j++) {
      Creature ally = allies[j];
      float injury = ally.injury;
      if (injury > maxInjury) {
        res = ally;
        maxInjury = injury;
      }
    }

    return res;
  }

  /// <summary>
  /// Picks the ally that would need the most turns (distance / speed) to reach its best target. It
  /// skips ranged allies and allies already holding this buff. Only a time above 1 qualifies, so an
  /// ally that can reach its target within one turn is never hasted.
  /// </summary>
  private Creature GetOptimalHasteAlly(BuffSpeed buff) {
    Creature res = null;
    float timeMax = 1f;

    List<Creature> allies = battleController.GetAllies();
    for (int i = 0; i < allies.Count; i++) {
      Creature ally = allies[i];
      if(ally.attackType == AttackType.Range) {
        continue;
      }
      if(ally.buffs.Contains(buff)) {
        continue;
      }

      Creature target = GetOptimalTarget(ally);
      if (target == null) {
        continue;
      }
      float time = (float)battleController.GetDistance(ally, target) / (float)ally.speed;
      if (time > timeMax) {
        timeMax = time;
        res = ally;
      }
    }

    return res;
  }

  /// <summary>
  /// Returns the first unbuffed melee creature that some ranged creature from GetAllies would pick
  /// as its best target.
  /// </summary>
  private Creature GetOptimalSlowTarget(BuffSpeed buff) {
    List<Creature> allies = battleController.GetAllies();
    for (int i = 0; i < allies.Count; i++) {
      Creature creature = allies[i];
      if (creature.attackType != AttackType.Range) {
        continue;
      }

      Creature target = GetOptimalTarget(creature);
      if (target == null || target.attackType == AttackType.Range) {
        continue;
      }
      if (target.buffs.Contains(buff)) {
        continue;
      }

      return target;
    }

    return null;
  }

  /// <summary>
  /// Returns the target that takes the most damage per turn from the given creature, or null when
  /// none scores above zero.
  /// </summary>
  private Creature GetOptimalTarget(Creature creature) {
    Creature res = null;
    float maxDamage = 0f;

    List<Creature> targets = battleController.GetTargets();
    for (int i = 0; i < targets.Count; i++) {
      Creature target = targets[i];
      float damage = battleController.GetDamagePerTurn(target, creature);
      if (damage > maxDamage) {
        maxDamage = damage;
        res = target;
      }
    }

    return res;
  }

  /// <summary>
  /// Sums each ally's buff negativity and picks the highest positive total. Allies whose total is
  /// zero or negative are never chosen.
  /// </summary>
  private Creature GetAllyForDispel() {
    Creature res = null;
    int maxDebuffs = 0;

    List<Creature> allies = battleController.GetAllies();
    for (int i = 0; i < allies.Count; i++) {
      Creature ally = allies[i];
      if (ally.buffs.Count > 0) {
        int debuffCount = 0;
        for (int j = 0; j < ally.buffs.Count; j++) {
          debuffCount += ally.buffs[j].negativity;
        }
        if (debuffCount > maxDebuffs) {
          maxDebuffs = debuffCount;
          res = ally;
        }
      }
    }
    return res;
  }

  /// <summary>
  /// Orders scrolls by how often they have been cast. A scroll that has never been counted counts
  /// as 0.
  /// </summary>
  private class ScrollCountComparer : Comparer<MagicScroll> {

    private Dictionary<MagicScroll, int> scrollCount = new Dictionary<MagicScroll, int>();

    public override int Compare(MagicScroll scroll1, MagicScroll scroll2) {
      int count1 = scrollCount.ContainsKey(scroll1) ? scrollCount[scroll1] : 0;
      int count2 = scrollCount.ContainsKey(scroll2) ? scrollCount[scroll2] : 0;
      if (count1 == count2) {
        return 0;
      } else if (count1 < count2) {
        return -1;
      } else {
        return 1;
      }
    }

    public void IncreaseCount(MagicScroll scroll) {
      if (scrollCount.ContainsKey(scroll)) {
        scrollCount[scroll]++;
      } else {
        scrollCount.Add(scroll, 1);
      }
    }

    public bool Equel(MagicScroll a, MagicScroll b) {
      int na = scrollCount.ContainsKey(a) ? scrollCount[a] : 0;
      int nb = scrollCount.ContainsKey(b) ? scrollCount[b] : 0;
      return na == nb;
    }
  }
}
