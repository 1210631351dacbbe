/*
 * Backend controller stages numbered from 1, so the value zero matches no member.
 */
namespace SyleRex.TG.Mediator
{
    public enum BackendControllerStateEnum
    {
        Inited = 1,
        Authenticated = 2,
        CompletelySynced = 3
    }
}
