/*
 * Declares one check reporting whether a debug gesture is currently satisfied.
 */
namespace SyleRex.TG.Mediator.Monitoring.SecretGesture
{
    public interface IDebugGesture
    {
        bool Check();
    }
}
