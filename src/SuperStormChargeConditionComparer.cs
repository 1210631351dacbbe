/*
 * Supplies a comparison that is true when the SuperStorm charge count has reached the activation
 * threshold. It runs the comparison on enable, on a configured messenger event and on a matching
 * animation event key.
 */
using SharedCore.InspectorComparors;

public class SuperStormChargeConditionComparer : BoolInspectorComparor
{
    public string AnimEventKey;
    public string MessengerEvent;

    public override bool GetComparisonValue()
    {
        // The result is false when no assistant exists. For example, with a threshold of 5, a
        // count of 5 gives true and a count of 4 gives false.
        return MonoService<SuperStormAssistant>.HasInstance() && !(MonoService<SuperStormAssistant>.Instance.CurrentChargeCount < MonoService<SuperStormAssistant>.Instance.ChargeActivationThreshold);
    }

    public void AnimEventExecuteComparisons(string key)
    {
        // An empty AnimEventKey never matches, so animation events are ignored unless a key is
        // set.
        if (!string.IsNullOrEmpty(AnimEventKey) && AnimEventKey == key)
        {
            ExecuteComparisonsAndCallbacks();
        }
    }

    protected override void OnEnable()
    {
        // The base runs its on-enable evaluation before the messenger listener is added.
        base.OnEnable();

        if (!string.IsNullOrEmpty(MessengerEvent))
        {
            SharedCore.Messenger.AddListener(MessengerEvent, ExecuteComparisonsAndCallbacks);
        }
    }

    void OnDisable()
    {
        // This removes the same listener that OnEnable added, so the field must not change while
        // the component is enabled.
        if (!string.IsNullOrEmpty(MessengerEvent))
        {
            SharedCore.Messenger.RemoveListener(MessengerEvent, ExecuteComparisonsAndCallbacks);
        }
    }
}
