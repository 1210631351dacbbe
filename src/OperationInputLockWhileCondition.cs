/*
 * Copies its predicate into IsActive on each update. The attached input lock adapter therefore
 * disables input on the first true and re-enables it when the predicate turns false. A null
 * predicate, or false on the first update, fires neither.
 */
using System;

public class OperationInputLockWhileCondition : FlowOperationBase
{
    private OperationInputLockAdapter _lockAdapter;
    private Func<bool> _predicate;
    
    public OperationInputLockWhileCondition(int priority, Func<bool> predicate)
    {
        OperationName = "OperationInputLockWhileCondition";
        Priority = priority;
        _predicate = predicate;
        _lockAdapter = new OperationInputLockAdapter(this);
    }

    public override bool UpdateOperation(float deltaTime)
    {
        IsActive = _predicate != null && _predicate();
        return IsActive;
    }
}
