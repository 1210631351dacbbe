using System;
using System.Collections.Generic;

namespace SharedCore
{
    /// <summary>
    /// A named piece of work advanced by update(dt), with child tasks: those added by then run one
    /// after the other, those added by also run alongside. A task is done when its own work and
    /// all its children are; onFinish is then called. Names identify children for cancel(name);
    /// with restartOnSameTargetId, adding a child under a name already running restarts that child.
    /// </summary>
    public class Task
    {
        public readonly string name;
        public event TaskCallback onStart;
        public event TaskCallback onFinish;
        public event Action<Task, Exception> onException;

        private readonly TaskAction _action;
        private readonly ActionBase _actionObject;
        private readonly bool _restartOnSameTargetId;
        private readonly bool _finishOnException;
        private readonly List<Task> _sequence = new List<Task>();
        private readonly List<Task> _parallel = new List<Task>();
        private Task _recent;
        private bool _started;
        private bool _workDone;
        private bool _finished;
        private double _elapsed;

        public Task(string name, TaskAction action = null, bool restartOnSameTargetId = false, bool finishOnException = false)
        {
            this.name = name;
            _action = action;
            _restartOnSameTargetId = restartOnSameTargetId;
            _finishOnException = finishOnException;
        }

        public Task(string name, ActionBase action, bool restartOnSameTargetId = false, bool finishOnException = false)
            : this(name, (TaskAction)null, restartOnSameTargetId, finishOnException)
        {
            _actionObject = action;
        }

        /// <summary>
        /// Seconds this task has been updated for.
        /// </summary>
        public double elapsed()
        {
            return _elapsed;
        }

        /// <summary>
        /// The child added last.
        /// </summary>
        public Task recent()
        {
            return _recent;
        }

        public Task then(string childName, TaskAction action)
        {
            return Add(_sequence, new Task(childName, action, _restartOnSameTargetId, _finishOnException));
        }

        public Task also(string childName, TaskAction action)
        {
            return Add(_parallel, new Task(childName, action, _restartOnSameTargetId, _finishOnException));
        }

        private Task Add(List<Task> list, Task child)
        {
            Task running = _restartOnSameTargetId ? list.Find(task => task.name == child.name) : null;
            if (running != null)
                list[list.IndexOf(running)] = child;
            else
                list.Add(child);
            _recent = child;
            if (_finished)
                _finished = false;
            return this;
        }

        /// <summary>
        /// Advances the task; true once it is done.
        /// </summary>
        public bool update(double dt)
        {
            if (_finished)
                return true;
            if (!_started)
            {
                _started = true;
                if (onStart != null) onStart(this);
                if (_actionObject != null) _actionObject.OnStart(this);
            }
            _elapsed += dt;
            if (!_workDone)
            {
                try
                {
                    _workDone = _actionObject != null ? _actionObject.Update(this, dt) : _action == null || _action(this, dt);
                }
                catch (Exception exception)
                {
                    if (onException != null) onException(this, exception);
                    if (!_finishOnException)
                        throw;
                    _workDone = true;
                }
            }
            _parallel.RemoveAll(child => child.update(dt));
            if (_sequence.Count > 0 && _sequence[0].update(dt))
                _sequence.RemoveAt(0);
            if (!_workDone || _parallel.Count > 0 || _sequence.Count > 0)
                return false;
            _finished = true;
            if (onFinish != null) onFinish(this);
            return true;
        }

        /// <summary>
        /// Stops the task and its children without calling their onFinish.
        /// </summary>
        public void cancel()
        {
            foreach (Task child in _sequence) child.cancel();
            foreach (Task child in _parallel) child.cancel();
            _sequence.Clear();
            _parallel.Clear();
            if (_started && !_workDone && _actionObject != null)
                _actionObject.OnCancel(this);
            _workDone = true;
        }

        /// <summary>
        /// Cancels the children of that name.
        /// </summary>
        public void cancel(string childName)
        {
            foreach (List<Task> list in new[] { _sequence, _parallel })
            {
                foreach (Task child in list.FindAll(task => task.name == childName))
                {
                    child.cancel();
                    list.Remove(child);
                }
            }
        }
    }
}
