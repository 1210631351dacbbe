/*
 * Extension that brings a TG flow into the active state and manages one variable-change handler
 * according to the flow's current state.
 */
using SyleRex.TG.Bundles.Flow;
using SyleRex.TG;
using System;

public static class TGFlowHelpers
{
    public static void ActivateFlow(this TGFlow tgFlow, bool isForceReactivate, Action<string> onFlowValueChanged = null, string logPrefix = "")
    {
        if (tgFlow == null)
        {
            Log.Error(logPrefix, "Can't activate flow as it is null");
            return;
        }

        // A not-active flow is activated and the handler, when given, is subscribed.
        if (tgFlow.State == FlowStateEnum.NotActive)
        {
            var flowActivationResult = tgFlow.Activate(true);
            Log.Message(logPrefix, $"Flow activation status: {flowActivationResult}");

            if (onFlowValueChanged != null)
            {
                tgFlow.OnVariableChanged += onFlowValueChanged;
            }
        }
        else if (tgFlow.State == FlowStateEnum.Active)
        {
            // An active flow is left alone unless forced, and then the handler is not subscribed.
            // When forced, the handler is detached before Reactivate and attached after it, so a
            // handler attached once before ends attached once.
            if (isForceReactivate)
            {
                if (onFlowValueChanged != null)
                {
                    tgFlow.OnVariableChanged -= onFlowValueChanged;
                }

                tgFlow.Reactivate(true);

                if (onFlowValueChanged != null)
                {
                    tgFlow.OnVariableChanged += onFlowValueChanged;
                }
            }
        }
        else
        {
            // Note: Don't do anything if the flow is "NA"
            Log.Error(logPrefix, $"Flow can't be activated, current state is: {tgFlow.State}");
        }
    }

}
