/*
 * Records a lives refill as the "life" analytics event (id 102) with plan id 1, charges the
 * configured refill gold price and dispatches at once.
 */
using UnityEngine;

public class LivesRefillEventMonitor : CharmKingEventMonitor
{
    public const string EventKey_LivesPlanId = "lives_plans_id";
    public int LivesPlanId { get; protected set; }

    public const int EventId = 102;
    public override int GetEventId
    {
        get { return EventId; }
    }

    protected override void Setup(params object[] pars)
    {
        EventName = "life";
        base.Setup(pars);

        ActionType = CharmKingEventMonitor.EventActionType.Refill;
        Add(EventKey_ActionType, (int)ActionType);
        LivesPlanId = 1;
        Add(EventKey_LivesPlanId, LivesPlanId);

        AddCommonLevelData();

        IncrementField_GoldChange(-MonoSingleton<JALDATIX.Config>.Instance.itemPrices.life_refill);
        // The lives change tops up to five: with 2 lives it is +3, and with 5 or more it is 0.
        IncrementField_LivesChange(Mathf.Max(5 - MonoSingleton<ApiManager>.Instance.Lives, 0));
        
        _analyticsAssistant.DispatchMonitor(this);
    }
}
