/*
 * Uses the same hookup as the input lock adapter, but sends the lock and unlock as Messenger
 * broadcasts for map button input instead of calling ControlAssistant directly. Its debug name and
 * log text match that adapter.
 */
using SharedCore;
using UnityEngine;

public class OperationMapUIInputLockAdapter : OperationStartCompleteAdapter
{
    public OperationMapUIInputLockAdapter(FlowOperationBase operation) 
        : base (operation, DisableInput, EnableInput)
    {
        OperationName = "OperationInputLockAdapter";
        Priority = operation.Priority;
        // Overwrites the name above with one carrying the wrapped operation's name.
        OperationName = " OperationInputLockAdapter " + operation.OperationName;
    }
    
    private static void DisableInput()
    {
        Messenger.Broadcast("MessengerEvents.ControlAssistantLockMapButtonInput");
        Debug.LogFormat("[FlowOperationBase] <color=yellow>  OperationInputLockAdapter.DisableInput </color>");
    }
    
    private static void EnableInput()
    {
        Messenger.Broadcast("MessengerEvents.ControlAssistantUnlockMapButtonInput");
        Debug.LogFormat("[FlowOperationBase] <color=yellow>  OperationInputLockAdapter.EnableInpout </color>");
    }

    protected override string DebugTag
    {
        get { return "[OperationInputLockAdapter]"; }
    }
}
