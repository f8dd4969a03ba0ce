/// <summary>
/// Names the six kinds of artifact, in declaration order.
/// </summary>
public enum ArtifactType
{
    Sword,
    Shield,
    Boots,
    Sack,
    Medal,
    Helm,
}
