/*
 * Wraps a Task as a flow operation: each unpaused update calls the task's update with the frame
 * delta and keeps the operation active while it returns false.
 */
using SharedCore;
using UnityEngine;

public class TaskFlowOperation : FlowOperationBase
{
    private Task _task;

    public TaskFlowOperation(Task task)
    {
        _task = task;
    }
    
    public TaskFlowOperation(Task task, string operationName) : this(task)
    {
        OperationName = operationName;
    }
    
    public TaskFlowOperation(Task task, int priority) : this(task)
    {
        Priority = priority;
    }
    
    public TaskFlowOperation(Task task, string operationName, int priority)
    {
        _task = task;
        OperationName = operationName;
        Priority = priority;
    }

    public override bool UpdateOperation(float deltaTime)
    {
        if (IsPaused)
        {
            return IsFinished == false;
        }
        
        if (_task == null)
        {
            Debug.LogError("_task == null");
            IsActive = false;
        }
        else
        {
            // The first false return fires the start step and a later true fires the finish step;
            // a task done on its very first update fires neither.
            IsActive = !_task.update(deltaTime);
            Progress += deltaTime;
        }

        return IsActive;
    }
}
