/*
 * Byte-sized result of building a state machine; its default value is ParsingFailed.
 */
using SyleRex.TG.Bundles.Flow;

namespace SyleRex.TG.Bundles.Flow
{
    public enum CreateStateMachineResult : byte
    {
        ParsingFailed,
        Success
    }
}
