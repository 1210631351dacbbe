/*
 * Which session created a request, including one restored from a previous session.
 */
namespace SyleRex.TG.Mediator.Bookkeeper.Payments
{
    public enum SessionOfRequestCreation
    {
        PreviousSession,
        CurrentSession,
        RestoredFromPreviousSession
    }
}
