/*
 * Runs child operations one after another from a FIFO queue built from the list. The current child
 * is updated until it returns false, then the next one is dequeued, and Then can append more
 * children even while running. IsActive is true while a child is current, so the start step fires
 * with the first running child and the finish step once the queue is used up.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using SharedCore;
using UnityEngine;

public class SequencialFlowsOperation : FlowOperationBase
{
    private Queue<FlowOperationBase> _operations;

    private FlowOperationBase _currentOperation;

    private const string _parallelOperationsName = "SequencialFlowsOperation";

    public SequencialFlowsOperation(List<FlowOperationBase> operations)
    {
        _operations = new Queue<FlowOperationBase>(operations);
        OperationName = _parallelOperationsName;

        if (_operations.Any())
        {
            // Priority comes from the first child; an empty list leaves it at 0.
            Priority = _operations.FirstOrDefault().Priority; 
        }
    }
    
    public SequencialFlowsOperation(List<FlowOperationBase> operations, string operationName) 
        : this(operations)
    {
        OperationName = operationName;
    }
    
    public SequencialFlowsOperation(IEnumerable<FlowOperationBase> operations) 
        : this(operations.ToList())
    {}

    public override bool UpdateOperation(float deltaTime)
    {
        if (IsPaused)
        {
            return !IsFinished;
        }

        if (_currentOperation == null)
        {
            GetNextOperation();
        }

        if (_currentOperation == null)
        {
            IsActive = false;
        }
        else if (_currentOperation != null)
        {
            if (_currentOperation.UpdateOperation(deltaTime) == false)
            {
                _currentOperation = null;
                // Re-entering with the same delta starts the next child in this frame. The nested
                // call may set _currentOperation, which the lines below read.
                UpdateOperation(deltaTime);
            }

            Progress += deltaTime;
            IsActive = _currentOperation != null;
        }

        return IsActive;
    }
    
    public SequencialFlowsOperation Then(FlowOperationBase operation)
    {
        _operations.Enqueue(operation);
        return this;
    }

    private void GetNextOperation()
    {
        if (_operations.Any())
        {
            _currentOperation = _operations.Dequeue();
        }
    }

    public override string ToString()
    {
        StringBuilder sb = new StringBuilder();
        sb.AppendLine(base.ToString());
        // _currentOperation has already been dequeued, so only the waiting children are listed.
        foreach (var operation in _operations)
        {
            sb.AppendLine(operation.ToString());
        }
        
        return sb.ToString();
    }
}
