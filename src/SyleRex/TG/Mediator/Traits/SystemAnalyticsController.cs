/*
 * Builds the built-in system events, namely install, session start, payment, device merge, low
 * memory and experiment start, under fixed ids. Each event goes to AnalyticsController with the
 * trait column list chosen for its id. When the settings turn system events off, the constructor
 * stops early and each Send method returns at once. Calls made before Initialize are stored as
 * callbacks and replayed in call order once the two controllers are supplied. The trait lists
 * start from built-in defaults for ids 1 to 3, and server settings can replace the list for any
 * id.
 */
using System;
using System.Collections.Generic;
using SyleRex.TG.Bundles;
using SyleRex.TG.Core;
using SyleRex.TG.Core.Model.Requests.Vortex;
using SyleRex.TG.Core.Model.Responses.Vortex;
using SyleRex.TG.Core.Net;
using SyleRex.TG.Mediator.Controller;
using SyleRex.TG.Tools;
using UnityEngine;
using VariableType = SyleRex.TG.General.VariableType;

namespace SyleRex.TG.Mediator.Analytics
{
    public class SystemAnalyticsController : BaseController
    {
        private AnalyticsController analyticsController;
        private ConfigController configController;
        /// <summary>
        /// Supplies the network type column of the session start event.
        /// </summary>
        private NetworkDetection networkDetection = new NetworkDetection();

        /// <summary>
        /// These ids are written into event_id, and the trait table below is keyed by the same
        /// numbers.
        /// </summary>
        private const int APP_INSTALL_ID = 1;
        private const int SESSION_START_ID = 2;
        private const int PAYMENT_ID = 3;
        private const int DEVICE_MERGE_ID = 4;
        private const int LOW_MEM_ID = 5;
        private const int START_EXPERIMENT_ID = 6;
        private const int START_GAME_EVENT_ID = 7;

        /// <summary>
        /// Default columns for device traits. The install event uses this array as it is, and
        /// session start copies it. The Country and City entries are among the dynamic traits the
        /// controller may refill on a retry.
        /// </summary>
        private readonly AnalyticsEventTraitData[] defaultSetOfSystemTraits = new AnalyticsEventTraitData[]
        {
            new AnalyticsEventTraitData {TraitName = "$Device.DeviceMemory", ColumnName = "int116"},
            new AnalyticsEventTraitData {TraitName = "$Device.CpuCores", ColumnName = "int118"},
            new AnalyticsEventTraitData
                {TraitName = "$Device.ScreenResWidth", ColumnName = "int119"},
            new AnalyticsEventTraitData
                {TraitName = "$Device.ScreenResHeight", ColumnName = "int120"},
            new AnalyticsEventTraitData {TraitName = "$Device.Platform", ColumnName = "char42"},
            new AnalyticsEventTraitData {TraitName = "$Device.Store", ColumnName = "char43"},
            new AnalyticsEventTraitData {TraitName = "$Device.Model", ColumnName = "char44"},
            new AnalyticsEventTraitData {TraitName = "$Device.Language", ColumnName = "char45"},
            new AnalyticsEventTraitData {TraitName = "$Device.Country", ColumnName = "char46"},
            new AnalyticsEventTraitData {TraitName = "$Device.City", ColumnName = "char47"},
            new AnalyticsEventTraitData {TraitName = "$Device.OSVersion", ColumnName = "char48"},
            new AnalyticsEventTraitData {TraitName = "$Device.SDKVersion", ColumnName = "char49"},
            new AnalyticsEventTraitData {TraitName = "$Device.ScreenSize", ColumnName = "double50"},
            new AnalyticsEventTraitData {TraitName = "$Device.CpuClock", ColumnName = "int117"},
        };

        /// <summary>
        /// Maps each event id to the trait columns to fill. Ids without an entry get no trait
        /// columns.
        /// </summary>
        private readonly Dictionary<int, AnalyticsEventTraitData[]> systemEventTraits =
            new Dictionary<int, AnalyticsEventTraitData[]>();
        
        /// <summary>
        /// Holds the sends requested before Initialize, kept in call order.
        /// </summary>
        private readonly List<Action> postInitializationCallbacks = new List<Action>();

        private bool isInitialized;
        private readonly bool sendSystemEvents;

        public SystemAnalyticsController()
        {
            // Read once. When it is false, no trait tables are built and the low-memory hook is
            // never attached.
            sendSystemEvents = settings.Analytics.SendSystemEvents;
            if (!sendSystemEvents)
            {
                return;
            }

            InitializeDefaultSystemTraitList();
            InitializeAdditionalTraitList();
            
            // Unity raises this when the device runs low on memory, which sends event 5.
            Application.lowMemory += SendLowMemory;
        }

        private void InitializeAdditionalTraitList()
        {
            var serverTraits = settings.Analytics.SystemEventTraits;
            foreach (var pair in serverTraits)
            {
                // Server lists are applied after the defaults, so a server entry for an id
                // replaces the whole default array instead of adding to it.
                systemEventTraits[pair.Key] = pair.Value;
            }
        }

        private void InitializeDefaultSystemTraitList()
        {
            // The same array instance is shared, not copied.
            systemEventTraits[APP_INSTALL_ID] = defaultSetOfSystemTraits;

            // Makes room for the 14 defaults plus 2 extra columns, 16 slots in all. Array.Copy
            // fills slots 0 to 13, and the two extras take slots 14 and 15.
            var sessionStartTraits = new AnalyticsEventTraitData[defaultSetOfSystemTraits.Length + 2];
            Array.Copy(defaultSetOfSystemTraits, sessionStartTraits, defaultSetOfSystemTraits.Length);
            sessionStartTraits[sessionStartTraits.Length - 2] =
                new AnalyticsEventTraitData {TraitName = "$Profile.TotalFriends", ColumnName = "int24"};
            sessionStartTraits[sessionStartTraits.Length - 1] =
                new AnalyticsEventTraitData {TraitName = "$Engagement.LastActiveAt", ColumnName = "datetime1"};

            systemEventTraits[SESSION_START_ID] = sessionStartTraits;
            // Payment gets only the store column.
            systemEventTraits[PAYMENT_ID] = new AnalyticsEventTraitData[]
            {
                new AnalyticsEventTraitData {TraitName = "$Device.Store", ColumnName = "char43",},
            };
        }

        public void Initialize(AnalyticsController analyticsController, ConfigController configController)
        {
            this.analyticsController = analyticsController;
            this.configController = configController;
            // Set before the replay so that each replayed Send passes the check and sends.
            // Otherwise it would add to the list being enumerated, and that would throw.
            isInitialized = true;

            ProcessNotSentSystemEvents();
        }

        private void ProcessNotSentSystemEvents()
        {
            foreach (Action postInitializationCallback in postInitializationCallbacks)
            {
                postInitializationCallback.Invoke();
            }

            // Cleared after the replay so that a later Initialize does not send the same events
            // again.
            postInitializationCallbacks.Clear();
        }

        public void SendAppInstall()
        {
            if(!sendSystemEvents)
            {
                return;
            }
            
            if (!isInitialized)
            {
                // Queued for replay. The event is built at replay time, so its common columns
                // reflect that moment.
                postInitializationCallbacks.Add(SendAppInstall);
                return;
            }

            AnalyticsEvent analyticsEvent = new AnalyticsEvent(APP_INSTALL_ID);
            SubmitEvent(analyticsEvent, APP_INSTALL_ID);
        }

        public void SendSessionStart()
        {
            if(!sendSystemEvents)
            {
                return;
            }
            
            if (!isInitialized)
            {
                postInitializationCallbacks.Add(SendSessionStart);
                return;
            }

            AnalyticsEvent analyticsEvent = new AnalyticsEvent(SESSION_START_ID);
            // The config version and network type go into fixed columns, and the trait columns are
            // added later by the controller.
            analyticsEvent.SetStringAttribute("char50",
                configController.Version.ToString());
            analyticsEvent.SetStringAttribute("char41",
                networkDetection.GetNetworkType());
            SubmitEvent(analyticsEvent, SESSION_START_ID);
        }

        private void SendLowMemory()
        {
            if(!sendSystemEvents)
            {
                return;
            }
            
            if (!isInitialized)
            {
                postInitializationCallbacks.Add(SendLowMemory);
                return;
            }

            AnalyticsEvent analyticsEvent = new AnalyticsEvent(LOW_MEM_ID);
            SubmitEvent(analyticsEvent, LOW_MEM_ID);
        }

        public void SendDeviceMerge(SecondaryIdType secondaryIdType, string primary1, string primary2)
        {
            if(!sendSystemEvents)
            {
                return;
            }
            
            if (!isInitialized)
            {
                // The lambda captures the arguments so the replay sends the same values.
                postInitializationCallbacks.Add(() => SendDeviceMerge(secondaryIdType, primary1, primary2));
                return;
            }

            AnalyticsEvent analyticsEvent = new AnalyticsEvent(DEVICE_MERGE_ID);
            // Id types without a mapping are written as 0.
            analyticsEvent.SetIntAttribute("int120", GetSecondaryIdCode(secondaryIdType));
            analyticsEvent.SetStringAttribute("char49", primary1);
            analyticsEvent.SetStringAttribute("char50", primary2);

            SubmitEvent(analyticsEvent, DEVICE_MERGE_ID);
        }

        public void SendExperimentStart(int experimentId, int variantId, string segmentId,
            DateTime startDate, DateTime endDate)
        {
            if(!sendSystemEvents)
            {
                return;
            }
            
            if (!isInitialized)
            {
                postInitializationCallbacks.Add(() =>
                    SendExperimentStart(experimentId, variantId, segmentId, startDate, endDate));
                return;
            }

            AnalyticsEvent analyticsEvent = new AnalyticsEvent(START_EXPERIMENT_ID);
            analyticsEvent.SetIntAttribute("int24", experimentId);
            analyticsEvent.SetIntAttribute("int25", variantId);
            analyticsEvent.SetStringAttribute("char1", segmentId);
            analyticsEvent.SetDateTimeAttribute("datetime1", startDate);
            analyticsEvent.SetDateTimeAttribute("datetime2", endDate);

            SubmitEvent(analyticsEvent, START_EXPERIMENT_ID);
        }

        public void SendGameEventStart(int gameEventId, DateTime endTime)
        {
        }

        public void SendPayment(string currencyCode, string productId, double localPrice, double dollarPrice, AnalyticsEvent @event)
        {
            if(!sendSystemEvents)
            {
                return;
            }
            
            if (!isInitialized)
            {
                postInitializationCallbacks.Add(() => SendPayment(currencyCode, productId, localPrice, dollarPrice, @event));
                return;
            }

            // A caller's event is reused: its id is overwritten with the payment id and its other
            // columns are kept. A null event starts a new one.
            if (@event == null)
            {
                @event = new AnalyticsEvent(PAYMENT_ID);
            }
            else
            {
                @event.SetEventId(PAYMENT_ID);
            }

            @event.SetStringAttribute("char1", currencyCode);
            @event.SetStringAttribute("char41", productId);
            // The dollar price goes to double1 and the local price to double2.
            @event.SetDoubleAttribute("double1", dollarPrice);
            @event.SetDoubleAttribute("double2", localPrice);
            
            SubmitEvent(@event, PAYMENT_ID);
        }

        private int GetSecondaryIdCode(SecondaryIdType idType)
        {
            switch (idType)
            {
                case SecondaryIdType.IDP_FACEBOOK:
                    return 1;
                case SecondaryIdType.IDP_EMAIL:
                    return 2;
                case SecondaryIdType.IDP_APPLEGAMECENTER:
                    return 3;
                case SecondaryIdType.IDP_GOOGLE_PLAY:
                    return 4;
                case SecondaryIdType.PLATFORM_IOS:
                    return 5;
                case SecondaryIdType.PLATFORM_ANDROID:
                    return 6;
                case SecondaryIdType.PLATFORM_MAC:
                    return 7;
                case SecondaryIdType.PLATFORM_WINDOWS:
                    return 8;
                case SecondaryIdType.PLATFORM_LINUX:
                    return 9;
                case SecondaryIdType.PLATFORM_WEBGL:
                    return 10;
            }

            // Any id type not listed maps to 0.
            return 0;
        }

        private void SubmitEvent(AnalyticsEvent @event, int id)
        {
            // With no entry for the id, traits stays null and the controller adds no trait
            // columns.
            systemEventTraits.TryGetValue(id, out var traits);
            analyticsController.SubmitEvent(@event, traits);
        }
    }
}
