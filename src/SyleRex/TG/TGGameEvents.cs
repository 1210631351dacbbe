using System;
using System.Collections.Generic;
using SyleRex.TG.Bundles;
using SyleRex.TG.Bundles.GameEvents;
using SyleRex.TG.Core;
using SyleRex.TG.Mediator.Utils;
using SyleRex.TG.Tools;
using JetBrains.Annotations;

namespace SyleRex.TG
{
    public class TGGameEvents
    {
        [UsedImplicitly] private static BundlesController controller;

        /// <summary>
        /// Game events paking callback for the start of the game events downloaded and loaded.
        /// </summary>
        public static event Action<TGGameEvent> OnGameEventApplied;

        /// <summary>
        /// Game events paking callback for the change of the game events settings
        /// (data and files were the same in all game events with the same id).
        /// </summary>
        public static event Action<TGGameEvent> OnGameEventUpdated;

        /// <summary>
        /// Game event packing callback for the closing of the game event.
        /// </summary>
        public static event Action<TGGameEvent> OnGameEventClosed;

        /// <summary>
        /// Game event packing callback for download of the game event.
        /// </summary>
        public static event Action<long> OnGameEventDownloaded;


        /// <summary>
        /// Can be set only before SDK initialization; later assignments are logged and ignored.
        /// </summary>
        private static Func<TGGameEvent, bool> customAvailabilityChecking;
        /// <summary>
        /// Initializes the custom game event availability checker.
        /// Availability checker can work either before, in pair or instead of default checks
        /// which include such things as event periods and flows.
        /// Be aware that this checker will be called very often at a start and in some cases
        /// it will be called after initialization.
        /// </summary>
        public static Func<TGGameEvent, bool> CustomAvailabilityChecking
        {
            get { return customAvailabilityChecking; }
            set
            {
                if (!CheckNotInit("game event availability custom checking"))
                {
                    return;
                }
                customAvailabilityChecking = value;
            }
        }

        /// <summary>
        /// Game events list.
        /// </summary>
        public static List<TGGameEvent> GameEvents
        {
            // Before initialization completes this returns an empty list rather than throwing.
            get
            {
                List<TGGameEvent> result = new List<TGGameEvent>();
                if (!SdkStateChecker.CheckInitComplete("get game events", null))
                {
                    return result;
                }
                foreach (var p in controller.GameEventsController.GameEvents)
                {
                    // Builds new wrapper objects on every read, so two reads give different
                    // instances.
                    result.Add(new TGGameEvent(p, controller.GameEventsController, controller.FileStorageController));
                }
                return result;
            }
        }

        /// <summary>
        /// Past due game events.
        /// </summary>
        public static List<TGPastDueGameEvent> PastDueGameEvents
        {
            get
            {
                // Same rule as GameEvents: empty before init, new wrappers on each access.
                List<TGPastDueGameEvent> result = new List<TGPastDueGameEvent>();
                if (!SdkStateChecker.CheckInitComplete("get past due game events", null))
                {
                    return result;
                }
                foreach (var p in controller.GameEventsController.PastDueEvents)
                {
                    result.Add(new TGPastDueGameEvent(p, controller.GameEventsController, controller.FileStorageController));
                }
                return result;
            }
        }

        /// <summary>
        /// Returns true only while the SDK is not yet initialized; logs an error otherwise.
        /// </summary>
        private static bool CheckNotInit(string value)
        {
            if (TGApi.IsInit)
            {
                TGDebug.AppFlow.LogError("Can't set \"" + value + "\" after initialization.");
                return false;
            }
            return true;
        }

        /// <summary>
        /// Manually checks for updates on game events. Can provide new events and start auto pack loading and processing for tem.
        /// It's better to call this method after GameEvents.RespondUpdates.
        /// </summary>
        /// <returns>If the check is running now.</returns>
        /// <param name="withExperiments">If true, current experiments statuses will be reapplied before checking.</param>
        public static bool CheckUpdates(bool withExperiments = true)
        {
            // Returns false before init, the same value as when no check is running.
            if (!SdkStateChecker.CheckInitComplete("check game events updates", null))
                return false;
            return controller.CheckGameEventsUpdates(withExperiments);
        }

        /// <summary>
        /// Raise methods are invoked outside this class, hence the UsedImplicitly markers; handlers
        /// are run through SafeCallback.Call.
        /// </summary>
        [UsedImplicitly]
        private static void RaiseGameEventEnroll(TGGameEvent gameEvent)
        {
            if (OnGameEventApplied != null)
            {
                SafeCallback.Call(OnGameEventApplied, gameEvent);
            }
        }

        [UsedImplicitly]
        private static void RaiseGameEventUpdated(TGGameEvent gameEvent)
        {
            if (OnGameEventUpdated != null)
            {
                SafeCallback.Call(OnGameEventUpdated, gameEvent);
            }
        }

        [UsedImplicitly]
        private static void RaiseGameEventClosed(TGGameEvent gameEvent)
        {
            if (OnGameEventClosed != null)
            {
                SafeCallback.Call(OnGameEventClosed, gameEvent);
            }
        }

        [UsedImplicitly]
        private static void RaiseGameEventDownloaded(long id)
        {
            if (OnGameEventDownloaded != null)
            {
                SafeCallback.Call(OnGameEventDownloaded, id);
            }
        }
    }
}
