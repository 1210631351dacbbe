/*
 * Holds a local event's numeric id and its variables keyed by name; the map starts empty.
 */
using System.Collections.Generic;
using SyleRex.TG.Core;
using SyleRex.TG.Core.Model.Responses;
using SyleRex.TG.Core.Model.Responses.Clerk;
using SyleRex.TG.General;
using SyleRex.TG.Mediator.Analytics;

namespace SyleRex.TG.Mediator.LocalEvents
{
    public class LocalEvent
    {
        public long EventId;
        public Dictionary<string, AbstractVariable> Variables = new Dictionary<string, AbstractVariable>();
    }

}
