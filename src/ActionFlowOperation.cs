/*
 * Wraps a single Action as a flow operation that runs it once, on its first unpaused update, and
 * reports itself finished in that same call.
 */
using System;
using SharedCore;
using UnityEngine;

public class ActionFlowOperation : FlowOperationBase
{
    private Action _action;
    private MonoBehaviour _coroutineOwner;

    public ActionFlowOperation(Action action)
    {
        _action = action;
    }
    
    public ActionFlowOperation(Action action, int priority) 
        : this(action)
    {
        Priority = priority;
    }
    
    public ActionFlowOperation(Action action, int priority, string operationName) 
        : this(action, priority)
    {
        OperationName = operationName;
    }

    public override bool UpdateOperation(float deltaTime)
    {
        if (IsPaused)
        {
            return !IsFinished;
        }

        if (_action == null)
        {
            Debug.LogError("_action == null");
            IsActive = false;
        }
        else if (IsStarted == false)
        {
            // Setting IsActive true fires the base start step (IsStarted, OnStarted) before the
            // action runs. Setting it false afterwards fires the finish step, so the method
            // returns false and a queue can move on within the same frame.
            IsActive = true;
            
            if (_action != null)
            {
                _action();
            }
            else
            {
                Debug.LogError("_action is null. But it passed first null check");
            }
            
            Progress += deltaTime;
            
            IsActive = false;
        }
        
        return IsActive;
    }
}
