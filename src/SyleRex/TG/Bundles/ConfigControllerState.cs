/*
 * Persisted config controller state with a Downloaded flag that starts false.
 */
using SyleRex.TG.Mediator.Controller;

namespace SyleRex.TG.Bundles
{
    public class ConfigControllerState : BaseControllerState
    {
        public bool Downloaded;

        public ConfigControllerState()
        {
            Downloaded = false;
        }
    }
}
