/// <summary>
/// Splits damage into a physical kind and a magical kind.
/// </summary>
public enum DamageType
{
    Physical,
    Magical,
}
