/*
 * Shows the SuperStormAssistant's charge progress as a "current/target" label and a scrollbar
 * fill. The values are worked out each time the component is enabled and are not updated while it
 * stays enabled.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ClaudeStormyAbilityMeterUI : MonoBehaviour
{
    [Header("Meter")]
    public Scrollbar Meter;
    public TMP_Text MeterLabel;

    protected virtual void OnEnable()
    {
        SetMeter();
    }

    private void SetMeter()
    {
        if(!MonoService<SuperStormAssistant>.HasInstance())
        {
            Log.Error("SuperStormAssistant has no instance");
            return;
        }

        int currentChargeCount = MonoService<SuperStormAssistant>.Instance.CurrentChargeCount;
        int targetChargeCount = MonoService<SuperStormAssistant>.Instance.ChargeActivationThreshold;
        // Clamping keeps the label and the fill within the threshold, so 12 charges against a
        // threshold of 10 show as 10/10.
        currentChargeCount = Mathf.Clamp(currentChargeCount, 0, targetChargeCount);

        if (MeterLabel)
        {
            MeterLabel.text = $"{currentChargeCount}/{targetChargeCount}";
        }
        else
        {
            Log.Error("Please assign MeterLabel in inspector");
        }

        if (Meter)
        {
            float ratio = 0f;
            // A zero threshold leaves the ratio at 0 rather than dividing by zero; otherwise 7 of
            // 10 gives a scrollbar size of 0.7.
            if (targetChargeCount != 0)
            {
                ratio = currentChargeCount / (float)targetChargeCount;
            }
            ratio = Mathf.Clamp01(ratio);
            Meter.size = ratio;
        }
        else
        {
            Log.Error("Please assign Meter in inspector");
        }
    }
}
