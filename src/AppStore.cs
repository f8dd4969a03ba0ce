/// <summary>
/// Lists the four app stores, in declaration order.
/// </summary>
public enum AppStore
{
    AppleStore,
    GooglePlay,
    AmazonStore,
    SamsungStore,
}
