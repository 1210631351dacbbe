/*
 * Recolors a renderer when either of two float signals fires. It subscribes once in Start, either
 * through the Messenger by each signal's message name or directly on the signal objects.
 */
using SharedCore;
using UnityEngine;

public class ReactorDemoScript : MonoBehaviour
{
    public Renderer MyRenderer;
    public SignalType SignalTypeToListenFor;
    public bool UseParameter = true;

    public FloatScriptableObjectSignal ConstantSignal;
    public FloatScriptableObjectSignal ValueInjectedSignal;

    public enum SignalType
    {
        ScobSignal,
        MessengerBroadcast
    }

    public void ReactToSignalWithParameter(float par)
    {
        // The signal value drives the red channel, which Color expects in the range 0..1.
        MyRenderer.material.color = new Color(par, 0.5f, 0.5f);
    }

    public void ReactToSignalWithoutParameter()
    {
        MyRenderer.material.color = new Color(Random.value, Random.value, Random.value);
    }

    private void Start()
    {
        if (UseParameter)
        {
            if (SignalTypeToListenFor == SignalType.MessengerBroadcast)
            {
                Messenger.AddListener<float>(ConstantSignal.GetMessengerSignal, ReactToSignalWithParameter);
                Messenger.AddListener<float>(ValueInjectedSignal.GetMessengerSignal, ReactToSignalWithParameter);
            }
            else
            {
                ConstantSignal.SubscribeSignalListener(ReactToSignalWithParameter);
                ValueInjectedSignal.SubscribeSignalListener(ReactToSignalWithParameter);
            }
        }
        else
        {
            // Parameterless listening through the Messenger is not set up, so this combination
            // subscribes to nothing.
            if (SignalTypeToListenFor == SignalType.MessengerBroadcast)
                return;

            // These listeners go on the base parameterless event, which both Invoke forms of the
            // signal fire.
            ConstantSignal.SubscribeSignalListener(ReactToSignalWithoutParameter);
            ValueInjectedSignal.SubscribeSignalListener(ReactToSignalWithoutParameter);
        }
    }
}
