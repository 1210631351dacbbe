/*
 * Room connection states numbered from 1, so zero names no member.
 */
namespace SyleRex.TG.Mediator.Rush
{
    public enum RoomState
    {
        Connecting = 1,
        Connected = 2,
        Stopping = 3,
        Stopped = 4
    }
}
