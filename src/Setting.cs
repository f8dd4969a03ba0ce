/// <summary>
/// Lists the terrain settings; the base World's GetSetting returns Sea.
/// </summary>
public enum Setting
{
    Sea,
    Forest,
    ForestCastle,
    Desert,
    DesertCastle,
    Ice,
    IceCastle,
    Crypt
}
