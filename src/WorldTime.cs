/*
 * Counts game turns and derives days of 10 turns and weeks of 7 days, raising an event as each
 * boundary is crossed. Awake loads the turn count from PlayerPrefs under a per-player key. The
 * count is written back only when the player exits.
 */
using System;

using UnityEngine;

public class WorldTime : MonoBehaviour
{
    public const int DAYS_PER_WEEK = 7;
    public const int TURN_PER_DAY = 10;

    private static WorldTime worldTimeReference;

    public event Action<WorldTime> onNextTurn;

    public event Action<WorldTime> onTurnEnded;

    public event Action<WorldTime> onNextDay;

    public event Action<WorldTime> onNextWeek;

    private static string TURN
    {
        get { return string.Format("player.{0}.turn", Player.id); }
    }

    public int turn { get; private set; }

    public int days { get; private set; }

    public int weeks { get; private set; }

    public int day
    {
        // Day of the week, from 1 to 7.
        get { return (days % DAYS_PER_WEEK) + 1; }
    }

    public static WorldTime Find()
    {
        if (worldTimeReference == null)
        {
            worldTimeReference = (WorldTime)FindObjectOfType(typeof(WorldTime));
        }
        return worldTimeReference;
    }

    private void Awake()
    {
        // Days and weeks are not stored; they are rebuilt from the saved turn.
        turn = PlayerPrefs.GetInt(TURN, 0);

        days = turn / TURN_PER_DAY;
        weeks = days / DAYS_PER_WEEK;

        Player player = Player.Find();
        if (player != null)
        {
            player.onPlayerExited += delegate
            {
                PlayerPrefs.SetInt(TURN, turn);
            };
        }
    }

    /// <summary>
    /// Adds value turns, then raises at most one day event and one week event, however many
    /// boundaries were passed. Starting at turn 68 with value 5 gives turn 73, days 6 to 7 and
    /// weeks 0 to 1, so all three events fire.
    /// </summary>
    public void NextTurn(int value = 1)
    {
        turn += value;

        if (onNextTurn != null) onNextTurn(this);

        int daysTotal = turn / TURN_PER_DAY;

        if (daysTotal > days)
        {
            days = daysTotal;

            if (onNextDay != null) onNextDay(this);
        }

        int weeksTotal = days / DAYS_PER_WEEK;

        if (weeksTotal != weeks)
        {
            weeks = weeksTotal;

            if (onNextWeek != null) onNextWeek(this);
        }
    }

    public void TurnEnded()
    {
        if (onTurnEnded != null) onTurnEnded(this);
    }
}
