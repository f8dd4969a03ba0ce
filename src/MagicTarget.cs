/// <summary>
/// Picks whether a magic effect aims at allies or enemies.
/// </summary>
public enum MagicTarget
{
    Allies,
    Enemies,
}
