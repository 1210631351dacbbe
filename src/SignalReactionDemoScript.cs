/*
 * Inspector buttons that fire the two demo float signals: the constant one without a value, and
 * the other with ValueToBroadcast.
 */
using SharedCore;
using Sirenix.OdinInspector;
using UnityEngine;

public class SignalReactionDemoScript : MonoBehaviour
{
    public FloatScriptableObjectSignal ConstantSignal;
    public FloatScriptableObjectSignal ValueInjectedSignal;

    public float ValueToBroadcast;

    [Button]
    public void InvokeConstantSignal()
    {
        ConstantSignal.Invoke();
    }

    [Button]
    public void InvokeValueInjectedSignal()
    {
        ValueInjectedSignal.Invoke(ValueToBroadcast);
    }
}
