/// <summary>
/// Lists eight player titles, with Knight first and Lord last.
/// </summary>
public enum PlayerTitle
{
    Knight,
    Captain,
    Major,
    Colonel,
    Brigadier,
    General,
    Marshal,
    Lord,
}
