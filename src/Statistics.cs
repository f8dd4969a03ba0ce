/*
 * Post-battle results panel. Show sets the title, lists the losses of both armies into icon slots
 * and, on victory only, adds a score to the player. That score weighs armyB's losses against
 * armyA's by hit points, is divided by 10, floored at zero, and is passed through
 * player.CalculateScore. Experience comes from armyB's losses whatever the outcome. The done
 * button raises onDoneClicked, and the parameterless Show switches the root state controller to
 * "Statistics".
 */
using UnityEngine;
using System;

public class Statistics : UIController
{
    private const string VICTORY = "VICTORY";
    private const string DEFEATED = "DEFEATED";
    private const string SCORE_FORMAT = "Score : {0}";
    private const string EXP_FORMAT = "Exp : +{0}";

    public event Action<Statistics> onDoneClicked;

    public UIButton doneButton;
    public UIText titleLabel;
    public UIText scoreLabel;
    public UIText expLabel;

    public UIUnitInfo[] unitsInfoA;
    public UIUnitInfo[] unitsInfoB;

    private void Start()
    {
        doneButton.onClicked += (button) => { Done(); };
    }

    private void Done()
    {
        if (onDoneClicked != null)
        {
            onDoneClicked(this);
        }
    }

    public void Show(bool victory, Army armyA, Army armyB, Player player)
    {
        titleLabel.text = victory ? VICTORY : DEFEATED;

        MatchTroopsToUnitsInfo(armyA.troops, unitsInfoA);
        MatchTroopsToUnitsInfo(armyB.troops, unitsInfoB);

        if (victory)
        {
            // armyA fills the player side of GetScore and armyB the enemy side.
            int score = player.CalculateScore(GetScore(armyA.troops, armyB.troops));
            player.AddScore(score);

            scoreLabel.text = string.Format(SCORE_FORMAT, score);
        }
        else
        {
           scoreLabel.text = string.Format(SCORE_FORMAT, 0);
        }

        int exp = GetExp(armyB.troops);
        expLabel.text = string.Format(EXP_FORMAT, exp);

        // Experience replaces battleExp rather than adding to it.
        player.battleExp = exp;

        Show();
    }

    public void Show()
    {
        UIStatesController controller = rootControler as UIStatesController;
        controller.Show("Statistics");
    }

    private void MatchTroopsToUnitsInfo(Army.Troop[] troops, UIUnitInfo[] unitsInfo)
    {
        // Slots are filled in order, only for troops with losses, so the slot array must be at
        // least that long; slots past the last filled one keep their old content.
        int index = 0;
        for (int i = 0; i < troops.Length; i++)
        {
            Army.Troop troop = troops[i];

            if (troop.losses > 0)
            {
                Creature creature = CreatureResource.GetCreatureByIndex(troop.type);

                UIUnitInfo unitInfo = unitsInfo[index++];
                unitInfo.icon = creature.icon;
                unitInfo.text = troop.losses.ToString();
            }
        }
    }

    private int GetExp(Army.Troop[] troops)
    {
        int exp = 0;
        for (int i = 0; i < troops.Length; i++)
        {
            Army.Troop troop = troops[i];

            if (troop.losses > 0)
            {
                Creature creature = CreatureResource.GetCreatureByIndex(troop.type);
                // Example: hitPoints 12 and 5 losses add 60; the integer division by 10 then turns
                // 60 into 6.
                exp += Mathf.RoundToInt(creature.hitPoints * troop.losses);
            }
        }

        return exp / 10;
    }

    private int GetScore(Army.Troop[] playerTroops, Army.Troop[] enemyTroops)
    {
        int score = 0;

        for (int i = 0; i < enemyTroops.Length; i++)
        {
            Army.Troop troop = enemyTroops[i];

            if (troop.losses > 0)
            {
                Creature creature = CreatureResource.GetCreatureByIndex(troop.type);
                score += Mathf.RoundToInt(creature.hitPoints * troop.losses);
            }
        }

        for (int i = 0; i < playerTroops.Length; i++)
        {
            Army.Troop troop = playerTroops[i];

            if (troop.losses > 0)
            {
                Creature creature = CreatureResource.GetCreatureByIndex(troop.type);
                score -= Mathf.RoundToInt(creature.hitPoints * troop.losses);
            }
        }

        // Example: enemy losses worth 250 and player losses worth 80 give 17; a negative total
        // becomes 0.
        return Mathf.Max(score / 10, 0);
    }
}
