/*
 * Byte-sized reasons a flow ended, from reaching an end node or a manual stop to server removal,
 * model changes and missing files.
 */
namespace SyleRex.TG.Mediator.Flow
{
    public enum FlowTerminationReason : byte
    {
        EndNodeReached,
        StoppedManually,
        MaxCycleTransitionsOverflow,
        RemovedFromServer,
        FlowModelUpdated,
        UsedTraitsOrEventsDoNotExist,
        FlowModelIsIncompatibleWithCurrentAppVersion,
        FlowFilesCorruptedOrNotExists
    }
}
