/*
 * Base for components that hold a flow queue operator, accept operations and tick it.
 */
using UnityEngine;

public abstract class FlowQueueBaseComponent : MonoBehaviour
{
	public abstract FlowQueueOperatorBase GetOperator();
	public abstract void Update();
	public abstract void AddOperation(FlowOperationBase operation);
}
