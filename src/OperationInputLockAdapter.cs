/*
 * Attaches UI input disable and enable calls to another operation's start and finish callbacks
 * through the base adapter, so input stays locked while that operation is active.
 */
using SharedCore;
using UnityEngine;

public class OperationInputLockAdapter : OperationStartCompleteAdapter
{
    public OperationInputLockAdapter(FlowOperationBase operation) 
        : base (operation, DisableInput, EnableInput)
    {
        OperationName = "OperationInputLockAdapter";
        Priority = operation.Priority;
        // Overwrites the name set above; the final name carries the wrapped operation's name.
        OperationName = " OperationInputLockAdapter " + operation.OperationName;
    }
    
    private static void DisableInput()
    {
        ControlAssistant.main.DisableUIInput();
        Debug.LogFormat("[FlowOperationBase] <color=yellow>  OperationInputLockAdapter.DisableInput </color>");
    }
    
    private static void EnableInput()
    {
        ControlAssistant.main.EnableUIInput();
        Debug.LogFormat("[FlowOperationBase] <color=yellow>  OperationInputLockAdapter.EnableInpout </color>");
    }

    protected override string DebugTag
    {
        get { return "[OperationInputLockAdapter]"; }
    }
}
