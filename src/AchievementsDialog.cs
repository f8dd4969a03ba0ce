using UnityEngine;

public class AchievementsDialog : Dialog
{
}
