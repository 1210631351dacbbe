namespace SharedCore
{
    /// <summary>
    /// One step of a Task's work, called with the seconds since the last update; true when done.
    /// </summary>
    public delegate bool TaskAction(Task self, double dt);
}
