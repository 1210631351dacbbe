/*
 * Supplies the boolean for an inspector-configured comparison. It is true only when the first
 * active event of the chosen type exists and reports itself eligible.
 */
using SharedCore.InspectorComparors;
using Sirenix.OdinInspector;

public class GameEventEligibilityConditionComparor : BoolInspectorComparor
{
    /// <summary>
    /// Leaving the default OTHER shows an error message in the inspector, because the validator
    /// rejects only that value.
    /// </summary>
    [ValidateInput("ValidateGameEventType", InfoMessageType = InfoMessageType.Error)]
    public LimitedTimeEventAssistant.EventType GameEventType = LimitedTimeEventAssistant.EventType.OTHER;

    private bool ValidateGameEventType(LimitedTimeEventAssistant.EventType eventType)
    {
        return eventType != LimitedTimeEventAssistant.EventType.OTHER;
    }

    public override bool GetComparisonValue()
    {
        // A missing service or no active event of this type yields false instead of a null
        // dereference.
        var instance = MonoService<LimitedTimeEventAssistant>.HasInstance() ? MonoService<LimitedTimeEventAssistant>.Instance.GetFirstActiveEvent(GameEventType) : null;
        var eligible = instance != null && instance.IsEligible();
        return eligible;
    } // End of GetComparisonValue()
} // End of GameEventEligibilityConditionComparor
