/// <summary>
/// Supplies a FlowQueueOperatorBase through its single Operator method.
/// </summary>
public interface IFlowQueueOperator
{
    FlowQueueOperatorBase Operator();
}
