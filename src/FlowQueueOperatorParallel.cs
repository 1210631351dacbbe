/*
 * Takes the next group of queued operations from DequeueGroup and runs them together as one
 * ParallelFlowsOperation; an empty queue gives null.
 */
using System.Collections.Generic;
using SharedCore;

public class FlowQueueOperatorParallel : FlowQueueOperatorBase
{
    protected override FlowOperationBase GetNextOperation()
    {
        if (_operationsQueue.IsEmpty())
        {
            return null;
        }

        List<FlowOperationBase> group = _operationsQueue.DequeueGroup();

        return new ParallelFlowsOperation(group);
    }
}
