/*
 * Byte-sized outcome of activating a flow: success, or the reason activation was refused.
 */
using SyleRex.TG.Bundles.Flow;

namespace SyleRex.TG.Bundles.Flow
{
    public enum FlowActivationResult : byte
    {
        Success,
        AlreadyActive,
        IncompatibleWithCurrentAppVersion,
        InitialConditionsAreNotSatisfied,
        FlowNotExists
    }
}
