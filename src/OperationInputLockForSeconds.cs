/// <summary>
/// Countdown operation that stays active while its remaining time is non-negative, with an input
/// lock adapter hooked onto its own start and finish. For example, 1.0 s at 0.4 s per update stays
/// active at 0.6 and 0.2 and finishes at -0.2 on the third update. A negative start time never
/// activates, so neither step fires.
/// </summary>
public class OperationInputLockForSeconds : FlowOperationBase
{
    private float _initialTime;
    private float _currentTime;
    private OperationInputLockAdapter _adapter;

    public OperationInputLockForSeconds(int priority, float initialTime)
    {
        OperationName = "OperationInputLockForSeconds";
        Priority = priority;
        _initialTime = initialTime;
        _currentTime = _initialTime;
        _adapter = new OperationInputLockAdapter(this);
    }

    public override string ToString()
    {
        string str = System.Environment.NewLine + " OperationInputLockForSeconds" +
                     " initial: " + _initialTime +
                     " current time: " + _currentTime;
        return base.ToString() + str;
    }

    public override bool UpdateOperation(float deltaTime)
    {
        _currentTime -= deltaTime;
        IsActive = _currentTime >= 0;
        return IsActive;
    }
}
