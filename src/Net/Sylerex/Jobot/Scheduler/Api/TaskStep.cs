/*
 * Two steps with explicit values: PULL is zero, PROCESS is one.
 */
namespace Net.Sylerex.Jobot.Scheduler.Api
{
    public enum TaskStep
    {
        PULL = 0,
        PROCESS = 1
    }
}
