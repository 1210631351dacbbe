/*
 * Submits game-defined local events: each Submit method packs its data object's nullable fields
 * into AnalyticsCustomVariables, each under a name and a slot label, and passes a fixed numeric
 * event id to InternalSubmitEvent, which drops the event when initialization is incomplete and
 * otherwise hands it to the controller.
 */
using JetBrains.Annotations;
using SyleRex.TG.Mediator;
using SyleRex.TG.Mediator.Analytics;
using SyleRex.TG.Mediator.LocalEvents;
using SyleRex.TG.Mediator.Utils;
using SyleRex.TG.Tools;

namespace SyleRex.TG {
    public static partial class TGLocalEvents {
        [UsedImplicitly]
        private static LocalEventsController controller;

        /// <summary>
        /// Returns without processing when SdkStateChecker reports init incomplete, so events
        /// submitted before Init are not kept.
        /// </summary>
        private static void InternalSubmitEvent(long id, AnalyticsCustomVariables variables) {
            if (!SdkStateChecker.CheckInitComplete("submit local event")) return;
            controller.ProcessEvent(id, variables);
        }public static void SubmitOutOfMoves_Event(OutOfMoves_EventData data) {
            var customVariables = new AnalyticsCustomVariables();
            customVariables.AddInt64Variable("AttemptsOnLevel", data.AttemptsOnLevel, "int1");
            customVariables.AddInt64Variable("pathID", data.PathID, "int2");
            InternalSubmitEvent(1000, customVariables);
        }

        public class OutOfMoves_EventData {
            public long? AttemptsOnLevel;
            public long? PathID;
        }
        /// <summary>
        /// Same fields and slots as the out-of-moves event; only the id 1001 tells the two apart.
        /// </summary>
        public static void SubmitLevelQuitButton_Event(LevelQuitButton_EventData data) {
            var customVariables = new AnalyticsCustomVariables();
            customVariables.AddInt64Variable("AttemptsOnLevel", data.AttemptsOnLevel, "int1");
            customVariables.AddInt64Variable("pathID", data.PathID, "int2");
            InternalSubmitEvent(1001, customVariables);
        }

        public class LevelQuitButton_EventData {
            public long? AttemptsOnLevel;
            public long? PathID;
        }
    }
}
