/*
 * Holds the state shared by flow operations and turns changes of IsActive into start and finish
 * events. Subclasses implement UpdateOperation, which a queue or composite calls each frame and
 * which returns true while the operation still needs updates. The setter ignores repeated values,
 * so OnOperationStated and OnOperationFinished run only on an actual change. The OnStarted and
 * OnFinished callbacks are cleared after firing.
 */
using System;
using System.Text;
using SharedCore;
using UnityEngine;
using UnityEngine.UI;

public abstract class FlowOperationBase
{
    private bool _isActive;

    public string OperationName { get; protected set; }
    public int Priority { get; protected set; }
    public bool IsActive
    {
        get { return _isActive; }
        // A false→true change starts the operation and true→false finishes it; an operation that
        // never goes active fires neither event.
        protected set
        {
            if (value == _isActive)
            {
                return;
            }

            _isActive = value;
            if (_isActive)
            {
                OnOperationStated();
            }
            else
            {
                OnOperationFinished();
            }
        }
    }
    public bool IsFinished { get; private set; }
    public bool IsStarted { get; private set; }
    /// <summary>
    /// Only a flag; each subclass's UpdateOperation decides how to honour it.
    /// </summary>
    public bool IsPaused { get; private set; }

    public abstract bool UpdateOperation(float deltaTime);

    public void Pause()
    {
        IsPaused = true;
    }
    
    public void Resume()
    {
        IsPaused = false;
    }

    protected FlowOperationBase()
    { }
    
    // Running on start callback
    public Action OnStarted { get; set; }
    
    // Running on finish callback
    public Action OnFinished { get; set; }
    
    protected virtual void OnOperationStated()
    {
        IsStarted = true;
        if (OnStarted != null)
        {
            OnStarted();
        }

        // Cleared after the call so handlers added with += fire once, even if IsActive toggles
        // again.
        OnStarted = null;
    }
    
    protected virtual void OnOperationFinished()
    {
        IsFinished = true;
        if (OnFinished != null)
        {
            OnFinished();
        }

        OnFinished = null;
    }

    public float Progress { get; protected set; }

    public override string ToString()
    {
        System.Text.StringBuilder sb = new System.Text.StringBuilder();
        sb.AppendLine("\tOperationsName: " + OperationName);
        sb.AppendLine("\tProgress: " + Progress);
        sb.AppendLine("\tPriority: " + Priority);
        sb.AppendLine("\tIs active: " + IsActive);
        sb.AppendLine("\tIs finished: " + IsFinished);
        sb.AppendLine("\tIs started: " + IsStarted);
        sb.AppendLine("\tIs paused: " + IsPaused);
        return sb.ToString();
    }

    #region Debugging

    protected virtual string DebugTag
    {
        get { return "[FlowOperationBase]"; }
    }

    protected virtual string DebugColor
    {
        get { return "blue"; }
    }
    
    protected virtual void LogMessage(string message)
    {
    }

    #endregion
    
}
