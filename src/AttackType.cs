/// <summary>
/// Tells whether an attack is melee or ranged.
/// </summary>
public enum AttackType
{
    Melee,
    Range,
}
