/*
 * Hands out queued operations one at a time, in the order Dequeue returns them.
 */
using SharedCore;
using UnityEngine;

public class FlowQueueOperatorSequential : FlowQueueOperatorBase
{
    protected override FlowOperationBase GetNextOperation()
    {
        return _operationsQueue.Dequeue();
    }
}
