/*
 * Stays in progress until the named Messenger event arrives, with an input lock adapter hooked
 * onto this operation.
 */
using SharedCore;

public class OperationInputLockUntilMessengerEvent : FlowOperationBase
{
    private OperationInputLockAdapter _lockAdapter;
    private string _eventToListen;
    private bool _messageReceived;

    public OperationInputLockUntilMessengerEvent(int priority, string eventToListen)
    {
        Priority = priority;
        _eventToListen = eventToListen;
        _lockAdapter = new OperationInputLockAdapter(this);
        
        // Listening starts at construction, so an event sent before the operation becomes current
        // still ends it.
        Messenger.AddListener(_eventToListen, OnMessageReceived);
    }

    private void OnMessageReceived()
    {
        _messageReceived = true;
        // Unsubscribes after the first message, so later broadcasts don't reach it.
        Messenger.RemoveListener(_eventToListen, OnMessageReceived);
    }

    public override bool UpdateOperation(float deltaTime)
    {
        return !_messageReceived;
    }
}
