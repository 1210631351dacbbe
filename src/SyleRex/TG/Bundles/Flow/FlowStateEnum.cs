/*
 * Flow states, with NotDefined as zero and two incompatibility states.
 */
namespace SyleRex.TG.Bundles.Flow
{
    public enum FlowStateEnum
    {
        NotDefined = 0,
        NotActive = 1,
        Active = 2,
        UsedTraitsOrEventsDoNotExist = 3,
        FlowModelIsIncompatibleWithCurrentAppVersion = 4
    }
}
