/// <summary>
/// Analytics codes of the player's bank items (gold, cherries) and of where they are spent, as
/// CollectableEventMonitor reads them.
/// </summary>
public static class UserBankItemDataProvider
{
    /// <summary>
    /// The action sent when an item is spent in a context: the collections screen buys styles.
    /// </summary>
    public enum BankItemContextType
    {
        collectionsScreen = (int)CharmKingEventMonitor.EventActionType.Buy
    }

    /// <summary>
    /// Cost types of CollectableEventMonitor: 1 is gold, 2 is cherries.
    /// </summary>
    public enum ModelTypeId
    {
        Gold = 1,
        Cherry = 2
    }
}
