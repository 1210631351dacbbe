/*
 * Runs a Unity coroutine as a flow operation. The first unpaused update sets IsActive, whose start
 * step calls OnOperationStated here and starts Run on the owner MonoBehaviour. Run steps the
 * wrapped enumerator, passing each yielded value on to Unity, and clears IsActive once the
 * enumerator is exhausted. Until then UpdateOperation keeps returning true, so the queue waits on
 * the coroutine.
 */
using System;
using System.Collections;
using SharedCore;
using UnityEngine;

public class CoroutineFlowOperation : FlowOperationBase
{
    private IEnumerator _coroutine;
    private MonoBehaviour _coroutineOwner;

    public CoroutineFlowOperation(IEnumerator coroutine, MonoBehaviour coroutineOwner)
    {
        _coroutine = coroutine;
        _coroutineOwner = coroutineOwner;
    }
    
    public CoroutineFlowOperation(IEnumerator coroutine, int priority, MonoBehaviour coroutineOwner) 
        : this(coroutine, coroutineOwner)
    {
        Priority = priority;
    }
    
    public CoroutineFlowOperation(IEnumerator coroutine, int priority, string operationName, MonoBehaviour coroutineOwner) 
        : this(coroutine, priority, coroutineOwner)
    {
        OperationName = operationName;
    }

    public override bool UpdateOperation(float deltaTime)
    {
        if (IsPaused)
        {
            return !IsFinished;
        }

        if (_coroutine == null)
        {
            Debug.LogError("_coroutine == null");
            IsActive = false;
        }
        else if (IsStarted == false)
        {
            IsActive = true;
            Progress += deltaTime;
        }
        
        return IsActive;
    }

    protected override void OnOperationStated()
    {
        base.OnOperationStated();
        // Needs a non-null owner; the coroutine runs on that MonoBehaviour, so it stops if Unity
        // stops that object's coroutines.
        _coroutineOwner.StartCoroutine(Run());
    }

    public IEnumerator Run()
    {
        while (_coroutine.MoveNext())  
        {  
            yield return _coroutine.Current;
        }  

        IsActive = false;
    }
}
