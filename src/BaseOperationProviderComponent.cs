/*
 * Component that builds a new CoroutineFlowOperation on every GetOperation read, wrapping a
 * placeholder coroutine that logs once and yields one frame, queued at OperationPriority.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BaseOperationProviderComponent : MonoBehaviour
{
    public int OperationPriority;

    public virtual FlowOperationBase GetOperation
    {
        get
        {
            return new CoroutineFlowOperation(DummyOperation(), OperationPriority, this);
        }
    }

    private static IEnumerator DummyOperation()
    {
        Log.Message("DummyOperation Now Executing.");
        yield return null;
    }
}
