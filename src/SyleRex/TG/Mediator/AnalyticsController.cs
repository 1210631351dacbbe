/*
 * Keeps a persisted queue of analytics events and sends them to the service one at a time.
 * SubmitCustomVortexEvent stamps a new event with common device and time data, then appends and
 * saves it. It sends only when the backend is fully synced, the service config has not been found
 * empty, and no other send is in flight. A successful send removes and saves the event, then moves
 * on to the queue head, so the queue drains in order. A failed send is retried later through the
 * deferred call, except for an empty-config failure, which stops sending. StartProcessingQueue
 * begins draining a queue loaded from storage, and the migration methods rebuild state from old
 * file storage when parsing failed.
 */
using Newtonsoft.Json.Linq;
using SyleRex.TG.Core;
using SyleRex.TG.Core.Exceptions;
using SyleRex.TG.Core.Model.Requests.Vortex;
using SyleRex.TG.Core.Model.Responses.Vortex;
using SyleRex.TG.Core.Net;
using SyleRex.TG.Core.Persistence;
using SyleRex.TG.Core.Stateful;
using SyleRex.TG.Core.Stateless;
using SyleRex.TG.Mediator.Controller;
using SyleRex.TG.Mediator.Utils;
using SyleRex.TG.Tools;
using System;
using System.Collections.Generic;
using System.Globalization;
using SyleRex.TG.General.Traits;
using Debug = SyleRex.TG.Core.AnalyticsDebug;

namespace SyleRex.TG.Mediator
{
    public class AnalyticsController : ControllerWithSaveCoroutine<AnalyticsState>, IMigratable
    {
        /// <summary>
        /// Once set by an empty-config failure, nothing in this class clears it, so sending stays
        /// stopped while events keep queuing.
        /// </summary>
        private bool vortexSettingsIsIncorrect;

        /// <summary>
        /// Set from the start of a send until its success, its empty-config failure, or its
        /// deferred retry. While it is set, every other submission only queues.
        /// </summary>
        private bool eventSendProcessing;

        private readonly DefferedCall defferedCall;

        private readonly LogonStrategyController logonStrategyController;
        private readonly TelemetryController     telemetryController;
        private readonly TraitsController        traitsController;
        private readonly StatefulVortexClient    client;

        private readonly string appVersion;

        private bool queueStarted;

        private LoadingResult loadResult;

        public bool IsMigrationAvailable()
        {
            // Reads the result of the last load; after Migrate, it reflects the migration load.
            return loadResult.Result == LoadingResultEnum.ParsingFailed;
        }

        public void Migrate()
        {
            MigrateState(loadResult.ErrorMessage);
        }

        private void MigrateState(string prevError)
        {
            // Starts from a fresh state and fills only Queue from storage, with an empty list as
            // the default.
            State = new AnalyticsState();

            loadResult = persistenceManager
                .Load(new List<AnalyticsEvent>(), out State.Queue, false, true);

            if (loadResult.Result == LoadingResultEnum.Success)
            {
                Debug.Log("AnalyticsController:: Migration from old file storage state successfully completed.");
            }
            else
            {
                Debug.LogError("AnalyticsController:: Migration from old file storage state is failed.\nInitial error: \"{0}\"\nMigration error: \"{1}\"",
                    prevError, loadResult.ErrorMessage);
            }
        }

        public void StartProcessingQueue()
        {
            if (queueStarted)
            {
                Debug.LogError("AnalyticsController:: Requests queue already started.");
                return;
            }

            // Set before sending, so a second call is refused even when the queue is empty.
            queueStarted = true;

            if (State.Queue.Count > 0)
            {
                // Sends only the head; later events follow from the success handler.
                SubmitCustomVortexEvent(State.Queue[0]);
            }
        }

        public void SubmitCustomVortexEvent(AnalyticsEvent analyticsEvent)
        {
            if (!BackendController.InitComplete)
            {
                throw new SdkNotInitedException("submit analytics event");
            }

            if (analyticsEvent == null)
            {
                throw new ArgumentNullException("AnalyticsController:: analytics event can't be null");
            }

            // Common data is added only on first enqueue. Retries and resubmissions therefore keep
            // the original timestamps and do not duplicate the entry.
            if (!State.Queue.Contains(analyticsEvent))
            {
                AddCommonData(analyticsEvent);
                State.Queue.Add(analyticsEvent);
                Save();
            }

            // The event stays queued and saved but unsent until the backend is fully synced; a
            // later submission or StartProcessingQueue picks it up.
            if (BackendController.State != BackendControllerStateEnum.CompletelySynced)
            {
                return;
            }

            if (vortexSettingsIsIncorrect)
            {
                return;
            }

            if (eventSendProcessing)
            {
                return;
            }

            // Location traits are applied at send time and overwrite values set earlier whenever
            // the trait is available.
            FillGeoData(analyticsEvent);

            SendEvent(analyticsEvent);
        }

        private void SendEvent(AnalyticsEvent analyticsEvent)
        {
            eventSendProcessing = true;

            client.SubmitEvent(new VortexEventValues(analyticsEvent.Values),
                success =>
                {
                    defferedCall.Reset();
                    eventSendProcessing = false;

                    Debug.Log("AnalyticsController:: Submitting {0} successful. Id = {1}",
                        analyticsEvent.GetAttribute<int>("event_id").ToString(), success.Content.Id);

                    // The event is removed only after success, so an event still in the saved
                    // queue is sent again if the app stops before this point.
                    State.Queue.Remove(analyticsEvent);
                    Save();
                    if (State.Queue.Count > 0)
                    {
                        // Continues with the head, chaining sends until the queue is empty.
                        SubmitCustomVortexEvent(State.Queue[0]);
                    }
                },
                fail =>
                {
                    Debug.LogWarning("AnalyticsController:: Submitting {0} failed. {1}",
                        analyticsEvent.GetAttribute<int>("event_id").ToString(), fail.Message);

                    if (fail is EmptyVortexConfigException)
                    {
                        Debug.LogWarning("AnalyticsController: Game events sending stopped.");
                        eventSendProcessing = false;
                        vortexSettingsIsIncorrect = true;
                    }
                    else
                    {
                        // Retries the same event. The in-flight flag stays set until the retry
                        // runs, so new events only queue in the meantime.
                        defferedCall.Call(() =>
                        {
                            eventSendProcessing = false;
                            SubmitCustomVortexEvent(analyticsEvent);
                        });
                    }
                });
        }

        private void FillGeoData(AnalyticsEvent analyticsEvent)
        {
            // Keys are set only by the two-argument SetCountryTrait and SetCityTrait. Without a
            // key there is nowhere to write the trait, so it is skipped.
            if (analyticsEvent.CountryAttributeKey != null)
            {
                string countryTrait = traitsController.GetStringTrait("$Device.Country");
                if (countryTrait != null)
                {
                    analyticsEvent.SetCountryTrait(countryTrait);
                }
            }

            if (analyticsEvent.CityAttributeKey != null)
            {
                string cityTrait = traitsController.GetStringTrait("$Device.City");
                if (cityTrait != null)
                {
                    analyticsEvent.SetCityTrait(cityTrait);
                }
            }
        }

        private void AddCommonData(AnalyticsEvent vortexEvent)
        {
            // Captured at enqueue time in UTC with the invariant culture, so the timestamps record
            // when the event was created, not when it was sent.
            vortexEvent.AddIntAttribute("timezone", TimeUtils.UtcOffsetMinutes);
            vortexEvent.AddStringAttribute("app_version", appVersion);
            vortexEvent.AddStringAttribute("event_at", DateTime.UtcNow.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture));
            vortexEvent.AddStringAttribute("event_date", DateTime.UtcNow.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture));
            vortexEvent.AddRawBoolAttribute("online", InternetConnectionChecker.Instance.IsOnline);
            vortexEvent.AddIntAttribute("device_days", telemetryController.TotalDaysPlayedDevice);
            vortexEvent.AddIntAttribute("device_sessions", telemetryController.TotalSessionsPlayed);
            vortexEvent.AddStringAttribute("device_id", logonStrategyController.DeviceId);
            vortexEvent.AddStringAttribute("device_id_type", logonStrategyController.DeviceIdType.ToString());
        }
    }

    /// <summary>
    /// An analytics event whose Add methods skip null values, so a missing value leaves the
    /// attribute unset instead of storing null.
    /// </summary>
    public class AnalyticsEvent : VortexEvent
    {
        public AnalyticsEvent()
        { }

        public string CityAttributeKey { get; private set; }
        
        public string CountryAttributeKey { get; private set; }

        public void AddIntAttribute(string attribute, long? value)
        {
            if (value == null)
            {
                return;
            }
            SetValue(attribute, value);
        }
        public void AddDoubleAttribute(string attribute, double? value)
        {
            if (value == null)
            {
                return;
            }
            SetValue(attribute, value);
        }
        public void AddRawBoolAttribute(string attribute, bool? value)
        {
            if (value == null)
            {
                return;
            }
            SetValue(attribute, value);
        }
        public void AddBoolAttribute(string attribute, bool? value)
        {
            if (value == null)
            {
                return;
            }
            // Stored as 1 or 0, unlike AddRawBoolAttribute, which stores the bool itself.
            SetValue(attribute, value.Value ? 1 : 0);
        }
        public void AddStringAttribute(string attribute, string value)
        {
            if (value == null)
            {
                return;
            }
            SetValue(attribute, value);
        }
        public void AddDateTimeAttribute(string attribute, DateTime? value)
        {
            if (value == null)
            {
                return;
            }
            // Uses seven fractional-second digits and the UTC offset, with the invariant culture,
            // so the text does not depend on the device locale.
            string str = value.Value.ToString("yyyy-MM-ddTHH:mm:ss.fffffffzzz", CultureInfo.InvariantCulture);
            SetValue(attribute, str);
        }

        public T GetAttribute<T>(string attribute)
        {
            var value = GetValue(attribute);
            // Converts the stored value to T; the controller uses it to read event_id for its
            // logs.
            return value.Value<T>();
        }

        public void SetCountryTrait(string attr, string value)
        {
            // Remembers the key so the one-argument overload and FillGeoData can later overwrite
            // this attribute.
            CountryAttributeKey = attr;
            SetValue(attr, value);
        }
        public void SetCountryTrait(string value)
        {
            // Writes under the remembered key, so it depends on the two-argument overload having
            // run first; FillGeoData checks for this before calling.
            SetValue(CountryAttributeKey, value);
        }
        public void SetCityTrait(string attr, string value)
        {
            CityAttributeKey = attr;
            SetValue(attr, value);
        }
        public void SetCityTrait(string value)
        {
            SetValue(CityAttributeKey, value);
        }
    }
}
