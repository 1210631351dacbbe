/*
 * Which experiments an update covers: game events, config, or all of them.
 */
namespace SyleRex.TG.Bundles
{
    public enum UpdateExperimentsType
    {
        OnlyGameEvents,
        OnlyConfig,
        All
    }
}
