/*
 * Runs a list of child operations side by side as one operation: each unpaused update advances
 * every child once and drops those that return false. It stays active while any child remains. Its
 * start step fires on the first update that leaves a child running, and its finish step when the
 * last one ends.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using SharedCore;
using UnityEngine;

public class ParallelFlowsOperation : FlowOperationBase
{
    private List<FlowOperationBase> _operations;
    private const string _parallelOperationsName = "ParallelFlowsOperation";

    public ParallelFlowsOperation(List<FlowOperationBase> operations)
    {
        _operations = operations;
        OperationName = _parallelOperationsName;

        if (_operations.Any())
        {
            // Priority comes from the first child; an empty list leaves it at 0.
            Priority = _operations.FirstOrDefault().Priority;
        }
    }
    
    public ParallelFlowsOperation(List<FlowOperationBase> operations, string operationName) 
        : this(operations)
    {
        OperationName = operationName;
    }
    
    public ParallelFlowsOperation(IEnumerable<FlowOperationBase> operations) 
        : this(operations.ToList())
    {}

    protected virtual void OnOperationStated()
    {
        base.OnOperationStated();
    }
    
    protected virtual void OnOperationFinished()
    {
        base.OnOperationFinished();
    }

    public override string ToString()
    {
        StringBuilder sb = new StringBuilder();
        sb.AppendLine(base.ToString());
        for (var i = 0; i < _operations.Count; i++)
        {
            var operation = _operations[i];
            sb.AppendLine(string.Format("{0}", operation));
        }

        return sb.ToString();
    }

    public override bool UpdateOperation(float deltaTime)
    {
        if (IsPaused)
        {
            return !IsFinished;
        }

        List<FlowOperationBase> toRemove = new List<FlowOperationBase>();
        // Walked backwards so RemoveAt on a null entry doesn't shift unvisited items.
        for (int i = _operations.Count - 1; i >= 0; i--)
        {
            FlowOperationBase operation = _operations[i];
        
            if (operation == null)
            {
                Debug.LogError("Found null operation in ParallelGroupedOperation");
                _operations.RemoveAt(i);
                continue;
            }

            if (operation.UpdateOperation(deltaTime) == false)
            {
                toRemove.Add(operation);
            }
        }
        
        // Finished children are removed after the loop rather than inside it. For example, three
        // children where one finishes this frame leave two and IsActive true. If all three finish
        // on the first update, IsActive never leaves false, so neither start nor finish fires.
        _operations.RemoveAll(op => toRemove.Contains(op));
        IsActive = _operations.Any();

        Progress += deltaTime;
        return IsActive;
    }
}
