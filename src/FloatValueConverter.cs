/*
 * Turns an input value into an output through a curve. After StartDecay, it fades the last output
 * instead, either lerping it toward a target or scaling it by a curve over the accumulated input,
 * and StopDecay returns it to direct conversion.
 */
using JetBrains.Annotations;
using Sirenix.OdinInspector;
using UnityEngine;

public class FloatValueConverter : ScriptableObject
{
    public AnimationCurve conversionCurve;

    [UsedImplicitly]
    bool _showCurveDecayOptions
    {
        get { return !proportionalDecay && decayToValue; }
    }

    [UsedImplicitly]
    bool _showProportionalDecayOptions { get { return proportionalDecay && decayToValue; } }

    public bool decayToValue;

    [ShowIf("decayToValue")]
    public bool proportionalDecay;
    
    [ShowIf("_showProportionalDecayOptions")]
    public float targetDecayValue;

    [ShowIf("_showProportionalDecayOptions")]
    public float proportionalDecayFactor = 1f;
    
    [ShowIf("_showCurveDecayOptions")]
    public AnimationCurve decayCurve;
    bool _decaying;

    float _cachedValue;

    float _curveDecayProgress;

    public float GetValue(float input)
    {
        if (!_decaying || !decayToValue)
        {
            // For example, input 2 with a curve value of 0.5 gives 1, and the result is cached as
            // the starting point for decay.
            _cachedValue = input * conversionCurve.Evaluate(input);

            return _cachedValue;
        }

        _curveDecayProgress += input;

        if (proportionalDecay)
        {
            _cachedValue = Mathf.Lerp(_cachedValue, targetDecayValue,
                _curveDecayProgress * proportionalDecayFactor);

            return _cachedValue;
        }

        // The curve mode scales without updating the cache, so each call starts again from the
        // last value cached before decay began.
        return _cachedValue * decayCurve.Evaluate(_curveDecayProgress);
    }

    public void StartDecay()
    {
        _decaying = true;

        _curveDecayProgress = 0f;
    }

    public void StopDecay()
    {
        _decaying = false;
    }
}
