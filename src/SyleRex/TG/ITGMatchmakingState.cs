/*
 * Exposes the current matchmaking state as a read-only property.
 */
using SyleRex.TG.Mediator.Rush;

namespace SyleRex.TG
{
    public interface ITGMatchmakingState
    {
        MatchmakingState State { get; }
    }
}
