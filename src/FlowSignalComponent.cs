/*
 * Fires a ScriptableObjectSignal and, in SignalAndWait, holds a coroutine until every listener
 * that asked for a pause has asked to resume. While waiting it listens on the Messenger under the
 * names of the pause and resume signal assets, counting pauses up and resumes down, and it stops
 * listening once the count is back to zero. A listener has to send its pause during the signal's
 * invoke, because the count is checked right after it.
 */
using System.Collections;
using UnityEngine;
using SharedCore;
using Sirenix.OdinInspector;

public class FlowSignalComponent : MonoBehaviour
{
    [Header("Signals")]
    [Required("Please assign appropriate signal")]
    [SerializeField]
    protected ScriptableObjectSignal _signal;

    [Header("Flow signals")]
    [Required("Please assign signal that must be triggered when sequence pause is reguested")]
    [SerializeField]
    protected ScriptableObjectSignal RequestPauseInSequenceSignal;

    [Required("Please assign signal that must be triggered when sequence resume is reguested")]
    [SerializeField]
    protected ScriptableObjectSignal RequestResumeSequenceSignal;

    /// <summary>
    /// Pauses minus resumes. It is kept across calls and never reset, so an unmatched resume leaves
    /// it negative.
    /// </summary>
    private int _sequencePauseCount;

    /// <summary>
    /// The setup is checked once, when the object wakes.
    /// </summary>
    protected virtual void Awake()
    {
        CheckComponentSetup();
    }

    protected virtual void OnEnable()
    {
    }

    protected virtual void OnDisable()
    {
    }

    /// <summary>
    /// Listeners are keyed by each signal asset's name, so any broadcast under that name counts as
    /// a pause or resume.
    /// </summary>
    protected virtual void SubscribeSignalListeners()
    {
        if (RequestPauseInSequenceSignal)
        {
            SharedCore.Messenger.AddListener(RequestPauseInSequenceSignal.name, OnPauseSignalReceived);
        }
        if (RequestResumeSequenceSignal)
        {
            SharedCore.Messenger.AddListener(RequestResumeSequenceSignal.name, OnResumeSignalReceived);
        }
    }

    protected virtual void UnsubscribeSignalListeners()
    {
        if (RequestPauseInSequenceSignal)
        {
            SharedCore.Messenger.RemoveListener(RequestPauseInSequenceSignal.name, OnPauseSignalReceived);
        }
        if (RequestResumeSequenceSignal)
        {
            SharedCore.Messenger.RemoveListener(RequestResumeSequenceSignal.name, OnResumeSignalReceived);
        }
    }

    private void OnPauseSignalReceived()
    {
        _sequencePauseCount++;
    }

    private void OnResumeSignalReceived()
    {
        _sequencePauseCount--;
    }

    public void Signal()
    {
        _signal.Invoke();
    }

    public IEnumerator SignalAndWait()
    {
        // Subscribes before signalling so a pause sent from inside the invoke is counted.
        SubscribeSignalListeners();
        Signal();
        // Compared with != rather than >, so a negative count also keeps the coroutine waiting.
        while (_sequencePauseCount != 0)
        {
            yield return null;
        }
        UnsubscribeSignalListeners();
    }

    protected virtual void CheckComponentSetup()
    {
        // Missing references are only logged; the component stays enabled.
        if (_signal == null)
        {
            Debug.LogError("Please assign appropriate signal in _signal field. Object name: "+transform.name);
        }
        if (RequestPauseInSequenceSignal == null)
        {
            Debug.LogError("Please assign signal that must be triggered when sequence pause is reguested. Object name: "+transform.name);
        }
        if (RequestResumeSequenceSignal == null)
        {
            Debug.LogError("Please assign signal that must be triggered when sequence resume is reguested. Object name: "+transform.name);
        }
    }
}
