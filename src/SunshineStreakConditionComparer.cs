/*
 * Supplies an integer for inspector comparisons: the current streak of the first active
 * SunshineStreak event.
 */
using SharedCore.InspectorComparors;

public class SunshineStreakConditionComparer : IntInspectorComparor
{
    public override int GetComparisonValue()
    {
        // A missing service, no active event, or a result that is not a SunshineStreakEvent leaves
        // instance null, so the method returns -1.
        var instance = MonoService<LimitedTimeEventAssistant>.HasInstance() ? MonoService<LimitedTimeEventAssistant>.Instance.GetFirstActiveEvent(LimitedTimeEventAssistant.EventType.SunshineStreak) as SunshineStreakEvent : null;

        if (instance != null && instance.IsEligible())
            return instance.CurrentStreak;
        else
            return -1;
    } // End of GetComparisonValue()
} // End of SunshineStreakConditionComparer
