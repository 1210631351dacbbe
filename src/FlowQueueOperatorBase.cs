/*
 * Drives a priority queue of flow operations, one current operation at a time. The owner calls
 * ManualUpdate each frame, and it updates CurrentOperation. When that returns false, it drops the
 * operation and either fires OnCompleted if the queue is empty or takes the next operation from
 * the subclass's GetNextOperation and updates it at once.
 */
using System;
using System.Collections.Generic;
using SharedCore;
using UnityEngine;

public abstract class FlowQueueOperatorBase
{
    protected SharedCore.PriorityQueue<int, FlowOperationBase> _operationsQueue = new SharedCore.PriorityQueue<int, FlowOperationBase>();
    
    public FlowOperationBase CurrentOperation { get; protected set; }
    
    protected abstract FlowOperationBase GetNextOperation();
    
    // Callback on operators done
    public Action OnCompleted;
    
    // Callback on queue start
    public Action OnStartQueue;

    public SharedCore.PriorityQueue<int, FlowOperationBase> GetQueue()
    {
        return _operationsQueue;
    }

    public void ManualUpdate(float deltaTime)
    {
        // Fires on any update that finds no current operation and a non-empty queue, such as the
        // first frame after operations are added to an idle queue.
        if (OnStartQueue != null && CurrentOperation == null && _operationsQueue.IsEmpty() == false)
        {
            OnStartQueue();
        }
        
        if (UpdateOperations(deltaTime))
        {
            return;
        }

        if (CurrentOperation != null)
        {
            CurrentOperation = null;

            if (_operationsQueue.IsEmpty())
            {
                if (OnCompleted != null)
                {
                    OnCompleted();
                }
                return;
            }
        }

        if (!_operationsQueue.IsEmpty())
        {
            CurrentOperation = GetNextOperation();
            if (CurrentOperation != null)
            {
                // The recursion gives the new operation its first update in the same frame, so a
                // run of operations that each finish on their first update all complete within one
                // call.
                ManualUpdate(deltaTime);
            }
        }
    }

    private bool UpdateOperations(float deltaTime)
    {
        return CurrentOperation != null && CurrentOperation.UpdateOperation(deltaTime);
    }

    public void AddOperation(FlowOperationBase operation)
    {
        // Priority is read here, so it must already be set on the operation.
        _operationsQueue.Enqueue(operation.Priority, operation);
    }

    public bool HasQueuedOperations()
    {
        return _operationsQueue.Any();
    }

    public bool HasCurrentOperation()
    {
        return CurrentOperation != null;
    }

    public bool HasCurrentOrQueuedOperation()
    {
        return HasCurrentOperation() || !_operationsQueue.IsEmpty();
    }

    public override string ToString()
    {
        return HasCurrentOperation() ? CurrentOperation.ToString() : "null";
    }

    public void Pause()
    {
        foreach (FlowOperationBase operation in _operationsQueue)
        {
            operation.Pause();
        }

        if (CurrentOperation != null)
        {
            CurrentOperation.Pause();
        }
    }
    
    public void Resume()
    {
        foreach (FlowOperationBase operation in _operationsQueue)
        {
            operation.Resume();
        }

        if (CurrentOperation != null)
        {
            CurrentOperation.Resume();
        }
    }

    public void Cancel()
    {
        _operationsQueue.Clear();
        // Dropped operations get no further updates from here, so their IsActive and finish
        // callbacks stay as they were.
        CurrentOperation = null;
    }
}
