/*
 * Lets a coroutine wait until a named messenger message is broadcast. The listener is added on
 * construction and removed on the first receipt, so only a broadcast after construction ends the
 * wait.
 */
using UnityEngine;

public class WaitUntilMessageReceived : CustomYieldInstruction
{
    private readonly string _messageToListenFor;
    private bool _hasReceivedMessage;

    public WaitUntilMessageReceived(string messageToListenFor) 
    {
        _messageToListenFor = messageToListenFor;
        SharedCore.Messenger.AddListener(_messageToListenFor, HandleMessageReceived);
    }

    public override bool keepWaiting => !_hasReceivedMessage;

    private void HandleMessageReceived()
    {
        SharedCore.Messenger.RemoveListener(_messageToListenFor, HandleMessageReceived);
        _hasReceivedMessage = true;
    }
}
