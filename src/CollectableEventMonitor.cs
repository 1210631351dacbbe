using System.Diagnostics.CodeAnalysis;

/// <summary>
/// Analytics event for a collectable gained; a cost, if given, is reported as a negative currency
/// change.
/// </summary>
public class CollectableEventMonitor : CharmKingEventMonitor<CollectableEventMonitor.CollectableEventMonitorEventArgs>
{
    public          const   int     EventId         = 125;

    /// <summary>
    /// Action types of the styles page: a style collected (the code emotes use too) and a style
    /// picked on the default tab.
    /// </summary>
    public enum CollectablePages { Styles = (int)CharmKingEventMonitor.EventActionType.Collect }
    public enum StylesTabs { Default = (int)CharmKingEventMonitor.EventActionType.View }

    public class CollectableEventMonitorEventArgs : CharmKingEventMonitor<CollectableEventMonitor.CollectableEventMonitorEventArgs>.AnalyticsEventArgs
    {
        public          int?    ActionType                                  { get; private set; }
        public          int     CollectableType                             { get; private set; }
        public          string  CollectableId                               { get; private set; }
        public          int?    CostType                                    { get; private set; }
        public          int     CostQty                                     { get; private set; }
        public          int?    CollectableSource                           { get; private set; }

        CollectableEventMonitorEventArgs()
        {

        }

        public static CollectableEventMonitorEventArgs Create(int? actionType, string collectableId, int? costType, int? collectableSource, int costQty = 0, int collectableType = 1)
        {
            return new CollectableEventMonitorEventArgs
            {
                ActionType = actionType,
                CollectableId = collectableId,
                CostType = costType,
                CollectableSource = collectableSource,
                CostQty = costQty,
                CollectableType = collectableType,
            };
        }
    }

    public override int GetEventId => EventId;

    protected override void Setup(params object[] pars)
    {
        EventName = "Collectible";

        base.Setup(pars);

        // handle cost and set our currency change
        if (EventArgs.CostType.HasValue)
        {
            // Cost type 1 maps to gold, 2 to cherries; any other type records no currency change.
            switch (EventArgs.CostType.Value)
            {
                case 1:       IncrementField_GoldChange(-EventArgs.CostQty);      break;
                case 2:       IncrementField_CherryChange(-EventArgs.CostQty);    break;
            }
        }

        _analyticsAssistant.DispatchMonitor(this);
    }

    /// <summary>
    /// Return the CollectineType ID for the given Style Category (hackish right now due to too many unknowns)
    /// </summary>
    /// <param name="category"></param>
    [SuppressMessage("ReSharper", "StringLiteralTypo")]
    public static int StyleCategoryToId(string category)
    {
        category = category.ToLowerInvariant();
        if (category.Contains("tale")) return 1;          // Grimm Tale Style Categories
        if (category.Contains("level")) return 2;         // Levelup Upgrade Style Categories
        return 0;
    }
}
