namespace SharedCore
{
    /// <summary>
    /// The work of a Task as an object: OnStart on its first update, then Update until it returns
    /// true; OnCancel if the task is cancelled first.
    /// </summary>
    public abstract class ActionBase
    {
        public virtual void OnStart(Task t)
        {
        }

        public abstract bool Update(Task t, double dt);

        public virtual void OnCancel(Task t)
        {
        }
    }
}
