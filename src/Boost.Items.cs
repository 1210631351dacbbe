/// <summary>
/// The inventory and analytics side of Boost.
/// </summary>
public static partial class Boost
{
    /// <summary>
    /// How many of the boost the player holds, or null without a player.
    /// </summary>
    public static long? GetQuantity(Type type)
    {
        if (!ApiManager.Instance)
        {
            return null;
        }
        return ApiManager.Instance.GetItemQuantity(GetID(type));
    }

    /// <summary>
    /// Reports one pre-game boost spent on the level being started.
    /// </summary>
    public static void RegisterPGBConsumedAnalyticsMonitor(string id)
    {
        if (GoodIdIsBoost(id) && MonoService<AnalyticsAssistant>.HasInstance())
        {
            MonoService<AnalyticsAssistant>.Instance.RegisterEventMonitor<BoostEventMonitor>(BoostEventMonitor.BoostEventArgs.Create(GetType(id)));
        }
    }
}
