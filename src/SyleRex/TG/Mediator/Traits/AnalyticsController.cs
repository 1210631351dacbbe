/*
 * Keeps a persisted queue of analytics events and sends them to the Vortex client one at a time.
 * Each submitted event gets common device and session columns plus any requested trait columns,
 * and it is appended to State.Queue and saved before a send is tried. Nothing is sent until
 * StartProcessingQueue is called. A success removes the event, saves, and sends the new head of
 * the queue; a failure retries the same event through the deferred caller. An
 * EmptyVortexConfigException stops all sending for the life of the instance, and the queue stays
 * saved for the next load.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using SyleRex.TG.Bundles;
using SyleRex.TG.Core;
using SyleRex.TG.Core.Exceptions;
using SyleRex.TG.Core.Model.Requests.Vortex;
using SyleRex.TG.Core.Model.Responses.Vortex;
using SyleRex.TG.Core.Net;
using SyleRex.TG.Core.Persistence;
using SyleRex.TG.Core.Stateful;
using SyleRex.TG.General;
using SyleRex.TG.General.Traits;
using SyleRex.TG.Mediator.Controller;
using SyleRex.TG.Mediator.Utils;
using SyleRex.TG.Tools;
using UnityEngine;

namespace SyleRex.TG.Mediator.Analytics
{
    public class AnalyticsController : ControllerWithSaveCoroutine<AnalyticsState>, IMigratable
    {
        /// <summary>
        /// Set once an EmptyVortexConfigException arrives and never cleared here, so it blocks
        /// every later send.
        /// </summary>
        private bool vortexSettingsIsIncorrect = false;
        /// <summary>
        /// True while a request or its scheduled retry is outstanding. It keeps a single event in
        /// flight, so new events only wait in the queue.
        /// </summary>
        private bool eventSendProcessing = false;

        private readonly DefferedCall defferedCall;
        private readonly LogonStrategyController logonStrategyController;
        private readonly TelemetryController telemetryController;
        private readonly TraitsController traitsController;
        private readonly StatefulVortexClient client;
        private readonly string appVersion;

        /// <summary>
        /// Set by StartProcessingQueue. Until then events are queued and saved but not sent.
        /// </summary>
        private bool queueStarted;
        /// <summary>
        /// Holds the result of the last load. The constructor's load decides whether a migration
        /// runs, and MigrateState overwrites it with its own outcome.
        /// </summary>
        private LoadingResult loadResult;

        /// <summary>
        /// Raised with each event the game submits, before it is queued.
        /// </summary>
        public event Action<long, AnalyticsCustomVariables> OnAnalyticsEventAdded;

        public AnalyticsController(StatefulVortexClient client, TraitsController traitsController, TelemetryController telemetryController,
            LogonStrategyController logonStrategyController, string appVersion) : base(TGFilesPaths.User.Analytics, true)
        {
            new ClassDependency(typeof(TGAnalytics)).Inject(this);
            this.client = client;
            this.traitsController = traitsController;
            this.telemetryController = telemetryController;
            this.logonStrategyController = logonStrategyController;
            this.appVersion = appVersion;
            defferedCall = new DefferedCall(true);
            // Loads the saved queue before anything can be submitted. If the saved data failed to
            // parse, the old file format is tried next.
            loadResult = Load(new AnalyticsState(), false, false);
            if (IsMigrationAvailable()) Migrate();
        }

        /// <summary>
        /// The game's event: its values go to their columns, and the traits to theirs.
        /// </summary>
        public void SubmitEvent(long id, AnalyticsCustomVariables variables, AnalyticsEventTraitData[] traits)
        {
            // Listeners see the raw id and variables, before common data or traits are added.
            OnAnalyticsEventAdded?.Invoke(id, variables);
            // The long id is narrowed to int. Under the default unchecked context a value past the
            // int range keeps only its low 32 bits, e.g. 4294967297 becomes 1.
            var analyticsEvent = new AnalyticsEvent((int)id);
            // Null variables are skipped, so the event then carries only its id and the columns
            // added later.
            variables?.FillEvent(analyticsEvent);
            SubmitEvent(analyticsEvent, traits);
        }

        public bool IsMigrationAvailable()
        {
            // Only a parse failure counts; any other load result leaves the state as it was
            // loaded.
            return loadResult.Result == LoadingResultEnum.ParsingFailed;
        }

        public void Migrate()
        {
            MigrateState(loadResult.ErrorMessage);
        }
        
        /// <summary>
        /// Алгоритм миграции:
        /// 1. Вернуть стандартный стэйт
        /// 2. Запустить в него загрузку из старого формата
        /// </summary>
        private void MigrateState(string prevError)
        {
            // A fresh state comes first so that the old-format load has an empty queue to fill
            // through its out parameter.
            State = new AnalyticsState();
            loadResult = persistenceManager.Load(new List<AnalyticsEvent>(), out State.Queue,
                useDependency: false, loadFromOldFileStorage: true);
            if (loadResult.Result == LoadingResultEnum.Success)
            {
                AnalyticsDebug.Log("AnalyticsController:: Migration from old file storage state successfully completed.");
            }
            else
            {
                AnalyticsDebug.LogError("AnalyticsController:: Migration from old file storage state is failed.\n" +
                                        "Initial error: \"{0}\"\n" +
                                        "Migration error: \"{1}\"", prevError, loadResult.ErrorMessage);
            }
        }

        public void StartProcessingQueue()
        {
            if (queueStarted)
            {
                AnalyticsDebug.LogError("AnalyticsController:: Requests queue already started.");
                return;
            }

            queueStarted = true;
            // Resumes with the oldest saved event; the events after it follow one by one from the
            // success callback.
            if (State.Queue.Count > 0)
            {
                // This is not a first attempt, so dynamic trait columns that were missing when the
                // event was queued get another chance to be filled.
                InternalSubmitEvent(State.Queue[0], firstAttempt: false);
            }
        }

        public void SubmitEvent(AnalyticsEvent analyticsEvent, AnalyticsEventTraitData[] traits = null)
        {
            AddCommonData(analyticsEvent);

            if (traits != null && traits.Length > 0)
            {
                FillTraitColumns(analyticsEvent, traits);
            }

            State.Queue.Add(analyticsEvent);
            // Saved before the send so the event is still in the queue at the next load if the app
            // closes.
            Save();

            // Returns at once if the queue has not started, sending is stopped, or another event
            // is in flight; in those cases the event waits in the queue.
            InternalSubmitEvent(analyticsEvent, firstAttempt: true);
        }

        /// <summary>
        /// Traits whose values may not be known at submit time. Events remember these traits so
        /// that later attempts can fill their columns.
        /// </summary>
        private static readonly string[] dynamicTraitNames = new string[]
        {
            "$Device.Country",
            "$Device.City"
        };

        private void FillTraitColumns(AnalyticsEvent analyticsEvent, AnalyticsEventTraitData[] traits)
        {
            for (var i = 0; i < traits.Length; i++)
            {
                AnalyticsEventTraitData s = traits[i];
                // A trait the controller cannot provide comes back null and its column is skipped.
                // A dynamic trait is still recorded below, so a retry can fill it.
                var trait = traitsController.GetTraitSafe(s.TraitName);
                if (trait != null)
                {
                    analyticsEvent.SetValue(s.ColumnName, trait);
                }

                if (Array.IndexOf(dynamicTraitNames, s.TraitName) != -1)
                {
                    analyticsEvent.DynamicTraits.Add(s);
                }
            }
        }

        private void InternalSubmitEvent(AnalyticsEvent analyticsEvent, bool firstAttempt)
        {
            if (!queueStarted || vortexSettingsIsIncorrect || eventSendProcessing)
            {
                return;
            }

            if (!firstAttempt)
            {
                RewriteDynamicTraits(analyticsEvent);
            }

            SendEvent(analyticsEvent);
        }

        private void SendEvent(AnalyticsEvent analyticsEvent)
        {
            eventSendProcessing = true;
            // The callbacks capture this event, so a success removes it and a failure retries it.
            client.SubmitEvent(new VortexEventValues(analyticsEvent.Values), success =>
                {
                    defferedCall.Reset();
                    eventSendProcessing = false;
                    AnalyticsDebug.Log("AnalyticsController:: Submitting {0} successful. Id = {1}",
                        analyticsEvent.GetAttribute<int>("event_id").ToString(), success.Content.Id);

                    // Drops this event from the queue and saves, then moves on to the new head, if
                    // there is one.
                    State.Queue.Remove(analyticsEvent);
                    Save();
                    if (State.Queue.Count > 0)
                    {
                        InternalSubmitEvent(State.Queue[0], firstAttempt: false);
                    }
                },
                fail =>
                {
                    AnalyticsDebug.LogWarning("AnalyticsController:: Submitting {0} failed. {1}",
                        analyticsEvent.GetAttribute<int>("event_id").ToString(), fail.Message);

                    // This error stops sending: the stop flag is raised and the in-flight mark
                    // cleared. The event stays queued and is not retried.
                    if (fail is EmptyVortexConfigException)
                    {
                        AnalyticsDebug.LogWarning("AnalyticsController: Game events sending stopped.");
                        eventSendProcessing = false;
                        vortexSettingsIsIncorrect = true;
                        return;
                    }

                    // For any other failure eventSendProcessing stays true until the deferred call
                    // runs, so no other event is sent in between; the retry resends the same
                    // event.
                    defferedCall.Call(() =>
                        {
                            eventSendProcessing = false;
                            InternalSubmitEvent(analyticsEvent, firstAttempt: false);
                        });
                });
        }

        private void RewriteDynamicTraits(AnalyticsEvent analyticsEvent)
        {
            for (int i = 0; i < analyticsEvent.DynamicTraits.Count; i++)
            {
                AnalyticsEventTraitData t = analyticsEvent.DynamicTraits[i];
                // Columns that are already set are kept. Only columns still absent, such as a
                // country that was unknown at submit time, are looked up again.
                if (analyticsEvent.Values.ContainsKey(t.ColumnName))
                {
                    continue;
                }

                var trait = traitsController.GetTraitSafe(t.TraitName);
                if (trait != null)
                {
                    analyticsEvent.SetValue(t.ColumnName, trait);
                }
            }
        }

        private void AddCommonData(AnalyticsEvent @event)
        {
            // Every event gets these columns. A null string, such as a missing device id, is
            // skipped by SetStringAttribute rather than written.
            @event.SetIntAttribute("timezone", TimeUtils.UtcOffsetMinutes);
            @event.SetStringAttribute("app_version", appVersion);
            // Both timestamps use UTC and the invariant culture, so their text does not depend on
            // the device's locale.
            @event.SetStringAttribute("event_at", DateTime.UtcNow.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture));
            @event.SetStringAttribute("event_date", DateTime.UtcNow.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture));
            // Stored as a boolean, unlike boolean traits, which SetValue writes as 1 or 0.
            @event.SetBoolAttribute("online", InternetConnectionChecker.Instance.IsOnline);
            @event.SetIntAttribute("device_days", telemetryController.ActiveDaysCount);
            @event.SetIntAttribute("device_sessions", telemetryController.SessionsCount);
            @event.SetStringAttribute("device_id", logonStrategyController.DeviceId);
            @event.SetStringAttribute("device_id_type", logonStrategyController.DeviceIdType.ToString());
        }
    }
}
