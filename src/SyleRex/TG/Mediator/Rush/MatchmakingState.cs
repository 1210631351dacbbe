/*
 * Matchmaking lifecycle, with NotInitialized first as zero.
 */
namespace SyleRex.TG.Mediator.Rush
{
    public enum MatchmakingState
    {
        NotInitialized,
        Finding,
        Found,
        Canceled,
        Failed
    }
}
