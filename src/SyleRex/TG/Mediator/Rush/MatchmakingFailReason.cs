/*
 * Reasons matchmaking failed, from socket errors to cancellation.
 */
namespace SyleRex.TG.Mediator.Rush
{
    public enum MatchmakingFailReason
    {
		SocketError,
        ServiceError,
        InvalidUser,
        NotFound,
        Expired,
        Cancelled
    }
}
