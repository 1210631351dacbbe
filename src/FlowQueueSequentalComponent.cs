/*
 * Owns one sequential flow queue operator. GetOperator returns that same instance, AddOperation
 * forwards to it, and each Update advances it by Time.deltaTime.
 */
using UnityEngine;


public class FlowQueueSequentalComponent : FlowQueueBaseComponent
{
    private FlowQueueOperatorSequential _operator = new FlowQueueOperatorSequential();
	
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
