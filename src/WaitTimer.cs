using UnityEngine;

/// <summary>
/// Waits a number of real-time seconds; Reset starts it again, so one instance can be yielded in a
/// loop.
/// </summary>
public class WaitTimer : CustomYieldInstruction
{
    private readonly float _seconds;
    private float _startTime;

    public WaitTimer(float seconds)
    {
        _seconds = seconds;
        Reset(0f);
    }

    public override bool keepWaiting
    {
        get { return Time.realtimeSinceStartup - _startTime < _seconds; }
    }

    /// <summary>
    /// Starts the wait again, counting elapsedSeconds as already passed.
    /// </summary>
    public void Reset(float elapsedSeconds)
    {
        _startTime = Time.realtimeSinceStartup - elapsedSeconds;
    }
}
