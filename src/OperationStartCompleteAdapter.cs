/*
 * Adds start and complete actions to another operation's OnStarted and OnFinished callbacks, so
 * they fire when that operation's IsActive changes. UpdateOperation only forwards to the wrapped
 * operation, and a null one ends at once.
 */
using System;

public class OperationStartCompleteAdapter : FlowOperationBase
{
    private FlowOperationBase _operation;
    private Action _onStart;
    private Action _onComplete;

    public OperationStartCompleteAdapter(FlowOperationBase operation, Action onStart, Action onComplete)
    {
        _operation = operation;
        _onStart = onStart;
        _onComplete = onComplete;
        OperationName = "OperationStartCompleteAdapter";

        if (_operation != null)
        {
            // += keeps any handlers already attached; the base class clears both callbacks after
            // firing, so these run once.
            _operation.OnStarted += _onStart;
            _operation.OnFinished += _onComplete;
            LogMessage("_operation.OnStarted added new action");
            LogMessage("_operation.OnFinished added new action");
        }
    }

    public override bool UpdateOperation(float deltaTime)
    {
        return _operation != null && _operation.UpdateOperation(deltaTime);
    }
}
