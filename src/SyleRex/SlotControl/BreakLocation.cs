namespace SyleRex.SlotControl
{
    /// <summary>
    /// Debug marker: the step a chip's fall or a slot's gravity check last passed, shown by
    /// SessionAssistant.LogDumpData when the board hangs.
    /// </summary>
    public enum BreakLocation
    {
        None,
        ManualPhysicsUpdate_1,
        ManualPhysicsUpdate_2,
        ManualPhysicsUpdate_3,
        GravityReaction_1,
        GravityReaction_2,
        GravityReaction_3
    }
}
