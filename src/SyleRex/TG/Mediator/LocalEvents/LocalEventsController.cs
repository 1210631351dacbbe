/*
 * Relays local events to subscribers: ProcessEvent raises OnLocalEventRaised with the event id and
 * its analytics variables, and does nothing when no handler is attached.
 */
using System;
using SyleRex.TG.Core;
using SyleRex.TG.Core.Model.Requests.Clerk;
using SyleRex.TG.Core.Model.Responses.Clerk;
using SyleRex.TG.Core.Utils;
using SyleRex.TG.Mediator.Analytics;
using SyleRex.TG.Mediator.Controller;
using SyleRex.TG.Tools;

namespace SyleRex.TG.Mediator.LocalEvents
{
    public class LocalEventsController : BaseController {
        public LocalEventsController() : base(new ClassDependency(typeof(TGLocalEvents))) { }

        #region Event API

        public event Action<long, AnalyticsCustomVariables> OnLocalEventRaised;

        #endregion

        #region Event Execution

        public void ProcessEvent(long id, AnalyticsCustomVariables variables) {
            // The null-conditional invoke makes a call with no subscribers a silent no-op.
            OnLocalEventRaised?.Invoke(id, variables);
        }

        #endregion
    }
}
