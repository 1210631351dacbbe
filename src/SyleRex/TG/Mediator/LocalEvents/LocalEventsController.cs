using System;
using SyleRex.TG.Battle.Model.Data;
using SyleRex.TG.Battle.Model.Data.Managers;
using SyleRex.TG.Core;
using SyleRex.TG.Core.Model.Requests.Clerk;
using SyleRex.TG.Core.Model.Responses.Clerk;
using SyleRex.TG.Core.Utils;
using SyleRex.TG.Json.Data.Clerk;
using SyleRex.TG.Mediator.Analytics;
using SyleRex.TG.Mediator.Controller;
using SyleRex.TG.Mediator.Models.Assets.Common;
using SyleRex.TG.Mediator.Notifications;
using SyleRex.TG.Mediator.Server;
using SyleRex.TG.Mediator.VFX.Messages;
using SyleRex.TG.Mediator.VFX.Messages.Battle;
using SyleRex.TG.Mediator.VFX.Messages.ShardsBonus;
using SyleRex.TG.ServerCommunication.ServerCommands;
using SyleRex.TG.TopScene;
using SyleRex.TG.Tools;
using SyleRex.TG.UI.Containers.Controller;
using ChannelName = SyleRex.TG.Core.Tutorials.TutorialModel.Request.TutorialSource.ChannelName;

namespace SyleRex.TG.Mediator.LocalEvents
{
    /// <summary>
    /// Synchronous dispatcher of local events to in-process subscribers.
    /// </summary>
    public class LocalEventsController : BaseController {
        public LocalEventsController() : base(new ClassDependency(typeof(TGLocalEvents))) { }

        #region Event API

        public event Action<long, AnalyticsCustomVariables> OnLocalEventRaised;

        #endregion

        #region Event Execution

        /// <summary>
        /// Handlers run on the caller's thread, in subscription order. With no subscribers this
        /// does nothing; a throwing handler stops later ones and propagates.
        /// </summary>
        public void ProcessEvent(long id, AnalyticsCustomVariables variables) {
            OnLocalEventRaised?.Invoke(id, variables);
        }

        #endregion
    }
}
