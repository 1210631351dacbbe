/*
 * Owns one parallel flow queue operator, forwards added operations to it and advances it by
 * Time.deltaTime on every Update.
 */
using UnityEngine;


public class FlowQueueParallelComponent : FlowQueueBaseComponent
{
	private FlowQueueOperatorParallel _operator = new FlowQueueOperatorParallel();

	public override FlowQueueOperatorBase GetOperator()
	{
		return _operator;
	}

	public override void AddOperation(FlowOperationBase operation)
	{
		if (_operator != null)
		{
			_operator.AddOperation(operation);
		}
	}

	public override void Update()
	{
		if (_operator != null)
		{
			_operator.ManualUpdate(Time.deltaTime);
		}
	}
}
