/*
 * Stays in progress while its predicate returns true and ends on the first false, or at once if
 * the predicate is null. The constructor hooks an input lock adapter onto this operation.
 */
using System;

public class OperationInputLockUntil : FlowOperationBase
{
    private OperationInputLockAdapter _lockAdapter;
    private Func<bool> _predicate;
    
    public OperationInputLockUntil(int priority, Func<bool> predicate)
    {
        Priority = priority;
        _predicate = predicate;
        _lockAdapter = new OperationInputLockAdapter(this);
    }

    public override bool UpdateOperation(float deltaTime)
    {
        return _predicate != null && _predicate();
    }
}
