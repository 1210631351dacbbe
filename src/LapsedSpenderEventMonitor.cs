/// <summary>
/// Sends the lapsed_spender analytics event as a Collect action. After base setup it adds the
/// action type, increments the gold change field by 2 and dispatches the event.
/// </summary>
public class LapsedSpenderEventMonitor : CharmKingEventMonitor
{
    public const int EventId = 108;

    public LapsedSpenderEventMonitor() : base() { }

    public override int GetEventId => EventId;

    protected override void Setup(params object[] pars)
    {
        EventName = "lapsed_spender";

        base.Setup(pars);

        ActionType = EventActionType.Collect;

        Add(EventKey_ActionType, (int)ActionType);

        IncrementField_GoldChange(2);

        _analyticsAssistant.DispatchMonitor(this);
    }
}
