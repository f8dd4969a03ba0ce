/// <summary>
/// Lists four morale groups, in declaration order.
/// </summary>
public enum MoraleGroup
{
    Human,
    Forest,
    Neutral,
    Undead,
}
