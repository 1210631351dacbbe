/*
 * Signature of Task's onStart and onFinish events, each called with the task raising it.
 */
namespace SharedCore
{
    public delegate void TaskCallback(Task self);
}
