/*
 * Controller state that holds game event participations. The list starts empty rather than null.
 */
using System.Collections.Generic;
using SyleRex.TG.Mediator.Controller;

namespace SyleRex.TG.Bundles.GameEvents
{
    public class GameEventControllerState: BaseControllerState
    {
        public List<GameEventData> Participations = new List<GameEventData>();
    }
}
