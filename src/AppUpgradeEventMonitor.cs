/// <summary>
/// Analytics event of a player who came over from the game's legacy version, with the id the
/// legacy save carried.
/// </summary>
public class AppUpgradeEventMonitor : CharmKingEventMonitor
{
    public const int EventId = 113;

    /// <summary>
    /// The legacy id of the player, set when the profile (or a restored legacy save) is loaded.
    /// </summary>
    public static string LegacyId;

    public override int GetEventId => EventId;

    protected override void Setup(params object[] pars)
    {
        EventName = "AppUpgrade";
        base.Setup(pars);

        Add("legacy_id", LegacyId);

        _analyticsAssistant.DispatchMonitor(this);
    }
}
