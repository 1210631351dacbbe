/// <summary>
/// Exposes a destination state-machine state and a call that changes state.
/// </summary>
public interface IFSMStateChangable
{
	SharedCore.FiniteStateMachine.State DestinationState { get; }

	void ChangeState();
}
