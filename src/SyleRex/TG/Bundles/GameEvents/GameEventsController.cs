/*
 * Tracks the game events a player can join and decides, for each one, whether the player takes
 * part and when it ends. At construction it loads saved participation state, merges an older
 * participation file once, loads locally stored and app-bundled event bundles, and then starts a
 * remote download whose metadata callback chooses which events to fetch. Loaded events sit in
 * GameEvents while active and move to PastDueEvents once finished; both hold the same
 * GameEventData instances kept in State.Participations, which is what gets saved.
 * ComputeEventsAvailability is the main pass: it retires expired events, rolls participation for
 * undecided ones, applies config mutations, raises the enroll and update callbacks, writes the
 * past-events trait and saves. CheckUpdates pulls newly prepared bundles into memory between
 * passes.
 */
#region

using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Newtonsoft.Json.Linq;
using SyleRex.TG.Core;
using SyleRex.TG.Core.Persistence;
using SyleRex.TG.Core.Utils;
using SyleRex.TG.General.Traits;
using SyleRex.TG.Json;
using SyleRex.TG.Mediator.Analytics;
using SyleRex.TG.Mediator.Controller;
using SyleRex.TG.Mediator.Utils;
using SyleRex.TG.Tools;
using SyleRex.TG.Bundles.Config;
using SyleRex.TG.Bundles.Downloader;
using SyleRex.TG.Bundles.Events;
using SyleRex.TG.Bundles.Evaluator;

#endregion

namespace SyleRex.TG.Bundles.GameEvents
{
    public class GameEventsController : ControllerWithSave<GameEventControllerState>, IMigratable, IBundlesLoader
    {
        /// <summary>
        /// Raised from ProcessActiveGameEvent each time a participated event is processed, not only
        /// on first enrollment, so handlers can see the same event on every availability pass.
        /// </summary>
        public event Action<GameEventData> OnGameEventAutoEnroll;

        /// <summary>
        /// Raised by RemoveGameEvent before the closed API call and before the entry leaves
        /// GameEvents, including when a loaded event is only being replaced by a newer bundle.
        /// </summary>
        public event Action<GameEventData> OnGameEventRemoved;

        /// <summary>
        /// Active events keyed by id; the values are the records from State.Participations, so
        /// changes made through this dictionary are persisted by Save.
        /// </summary>
        public readonly Dictionary<long, GameEventData> GameEvents = new Dictionary<long, GameEventData>();

        /// <summary>
        /// Finished events kept in memory with their bundle until the server metadata stops listing
        /// them or RemovePastDueGameEvent is called; ProcessPastDueGameEvent overwrites an entry
        /// with the same id.
        /// </summary>
        public readonly Dictionary<long, GameEventData> PastDueEvents = new Dictionary<long, GameEventData>();

        /// <summary>
        /// Raised after each downloaded bundle only when auto-enrolling is on, signalling that a
        /// new update pass is wanted.
        /// </summary>
        public event Action RequireUpdate;

        /// <summary>
        /// Cap on the number of participated event ids WriteTrait puts into the trait; the most
        /// recently started are kept.
        /// </summary>
        private const int MAX_PAST_DUE_GAME_EVENTS_IN_TRAIT = 50;

        /// <summary>
        /// Read from settings once at construction; it gates both the RequireUpdate signal after
        /// downloads and the availability recalculation when a target segment becomes invalid.
        /// </summary>
        private readonly bool autoEnrolling;

        private readonly FileStorageController fileStorageController;

        /// <summary>
        /// Executors for the enroll, updated, closed and downloaded API notifications; the first
        /// three take a TGGameEvent wrapper, the last only the downloaded id.
        /// </summary>
        private readonly SafeApiMethodExecutor<TGGameEvent> apiMethodEventEnrollDelegate;

        private readonly SafeApiMethodExecutor<TGGameEvent> apiMethodEventUpdatedDelegate;

        private readonly SafeApiMethodExecutor<TGGameEvent> apiMethodEventClosed;

        private readonly SafeApiMethodExecutor<long> apiMethodEventDownloaded;

        private readonly TraitsController traitsController;

        /// <summary>
        /// Caching wrapper around the shared executor; cached results for an event's target segment
        /// and mutation formulas are cleared through ResetExpressionsCache when the event is
        /// dropped.
        /// </summary>
        private readonly ExpressionExecutorWithCache expressionExecutor;

        private readonly SystemAnalyticsController systemAnalytics;

        private readonly Version applicationVersion;

        private readonly BundlesDownloaderController<GameEventDescription> downloader;

        /// <summary>
        /// Returns the downloader's own list object, not a copy, so callers see later changes to
        /// it.
        /// </summary>
        public List<long> PreparingGameEvents => downloader.State.DownloadedIds;

        private readonly EventFilesOperator loader;

        /// <summary>
        /// Order matters here: state must be loaded before migration reads State.Version, and local
        /// bundles must be in GameEvents before the download starts so MetadataListWasDownloaded
        /// can compare server UpdatedAt values against what is already loaded.
        /// </summary>
        public GameEventsController(FileStorageController fileStorageController, TraitsController traitsController, ExpressionExecutor expressionExecutor, Version applicationVersion, SystemAnalyticsController systemAnalytics) : base(TGPath.Bundles.GameEventsControllerState, true, false)
        {
            this.traitsController = traitsController;
            this.applicationVersion = applicationVersion;
            this.systemAnalytics = systemAnalytics;
            this.expressionExecutor = new ExpressionExecutorWithCache(expressionExecutor);
            autoEnrolling = settings.Bundles.GameEventsAutoEnrolling;
            this.fileStorageController = fileStorageController;
            loader = new EventFilesOperator(settings.AppIdString, fileStorageController);
            // MetadataListWasDownloaded is passed as the callback that receives the server
            // description list and returns the subset of events to fetch.
            downloader = new BundlesDownloaderController<GameEventDescription>(TGPath.Bundles.Preparing.EventsFolder, TGPath.Bundles.GameEventsPreparingList, "events", fileStorageController, MetadataListWasDownloaded);

            MeasureController.MeasureStart("CreateApiDelegates()");
            apiMethodEventEnrollDelegate = new SafeApiMethodExecutor<TGGameEvent>(typeof(TGGameEvents), nameof(TGGameEvents.RaiseGameEventEnroll));
            apiMethodEventUpdatedDelegate = new SafeApiMethodExecutor<TGGameEvent>(typeof(TGGameEvents), nameof(TGGameEvents.RaiseGameEventUpdated));
            apiMethodEventClosed = new SafeApiMethodExecutor<TGGameEvent>(typeof(TGGameEvents), nameof(TGGameEvents.RaiseGameEventClosed));
            apiMethodEventDownloaded = new SafeApiMethodExecutor<long>(typeof(TGGameEvents), nameof(TGGameEvents.RaiseGameEventDownloaded));
            MeasureController.MeasureEnd("CreateApiDelegates()");

            // IsMigrationAvailable reads State.Version, so this must come before
            // MigrateFromOldState.
            Load(new GameEventControllerState());
            MigrateFromOldState();

            MeasureController.MeasureStart("LoadLocal()");
            InitialLoadLocal();
            MeasureController.MeasureEnd("LoadLocal()");

            DownloadRemoteBundles();
        }

        /// <summary>
        /// A version below 1 means the older participation file has not yet been merged into State.
        /// </summary>
        public bool IsMigrationAvailable() => State.Version < 1;

        /// <summary>
        /// Merges the old participations, then sets Version to 1 and saves, so later starts skip
        /// the merge.
        /// </summary>
        public void Migrate()
        {
            LoadOld();
            State.Version = 1;
            Save();
        }

        private void MigrateFromOldState()
        {
            if(IsMigrationAvailable())
                Migrate();
        }

        private void LoadOld()
        {
            string path = StringUtils.CombinePath(TGPath.PersistentDataPath, "eventsParticipation.tg");
            // Signature verification is off for the old file. On any result other than Success, or
            // with null data, nothing is merged and the file is left in place.
            var loadOk = PersistenceManager.Load(true, settings.AppIdString, path,
                                                 (Dictionary<int, ParticipateData>)null, out Dictionary<int, ParticipateData> oldParticipatons,
                                                 verifySignature: false);
            if(loadOk.Result == LoadingResultEnum.Success && oldParticipatons != null)
            {
                foreach(var oldParticipate in oldParticipatons)
                {
                    // Если в новом сохранении этого события еще нет, то добавим участие в событии
                    if(State.Participations.Exists(x => x.GameEventId == oldParticipate.Key) == false)
                    {
                        // Defaults the start time to now; it is replaced only when the old
                        // record's Data JSON has a ParticipateStartTime field.
                        var dt = IndependentClock.ReliableLocalTime;
                        if(oldParticipate.Value.Data != null)
                        {
                            // JObject.Parse throws on malformed JSON; the exception leaves LoadOld
                            // and Migrate, so neither the file delete nor the Version bump
                            // happens.
                            JObject data = JObject.Parse(oldParticipate.Value.Data);
                            if(data != null)
                            {
                                JToken jToken = data["ParticipateStartTime"];
                                if(jToken != null)
                                    dt = jToken.ToObject<DateTime>();
                            }
                        }
                        // Old records keep their participation and finished flags; the id becomes
                        // the new GameEventId.
                        State.Participations.Add(new GameEventData
                        {
                            GameEventId = oldParticipate.Key,
                            Participation = oldParticipate.Value.Participation,
                            Finished = oldParticipate.Value.Finished,
                            ParticipationStartTime = dt
                        });
                    }
                }
                // The old file is deleted only after a successful load, before Migrate saves the
                // bumped version.
                File.Delete(path);
            }
        }

        public void DownloadRemoteBundles()
        {
            // Runs once per downloaded bundle id and only notifies; the bundle is moved into
            // GameEvents later by CheckUpdates.
            downloader.StartDownload((loadedId) =>
            {
                apiMethodEventDownloaded?.Invoke(loadedId);
                if(autoEnrolling)
                {
                    TGDebug.Bundles.Log("GameEventsController:: Auto enrolling game event with id: \"{0}\".",
                                        loadedId.ToString());
                    RequireUpdate?.Invoke();
                }
            });
        }

        /// <summary>
        /// Compares the server list with known events. Listed events lose any deleted-from-server
        /// flag; events whose EndsAt is still ahead are requested when they are new, strictly newer
        /// than the loaded copy, or known from saved state but unloaded and unfinished. Active
        /// events missing from the list are flagged deleted, and past-due events missing from it
        /// are dropped along with their bundles.
        /// </summary>
        private List<GameEventDescription> MetadataListWasDownloaded(List<GameEventDescription> descriptions)
        {
            var needSave = false;
            var eventsForDownload = new List<GameEventDescription>();
            // One reliable UTC timestamp is used for every description, so an event whose EndsAt
            // has passed is never requested.
            var time = IndependentClock.ReliableUtcTime;
            for(var i = 0; i < descriptions.Count; i++)
            {
                var description = descriptions[i];
                var saveData = State.Participations.Find(p => p.GameEventId == description.Id);
                // An event the server lists again after being flagged deleted is restored on its
                // persisted record.
                if(saveData != null && saveData.IsDeletedFromServer)
                {
                    saveData.IsDeletedFromServer = false;
                    needSave = true;
                }

                if(time < description.EndsAt.ToUniversalTime())
                {
                    if(GameEvents.TryGetValue(description.Id, out GameEventData data))
                    {
                        // A loaded event is fetched again only when the server copy is strictly
                        // newer; e.g. equal UpdatedAt values skip it.
                        if(data.GameEvent.UpdatedAt.ToUniversalTime() <
                           description.UpdatedAt.ToUniversalTime())
                            eventsForDownload.Add(description);
                    }
                    else
                    {
                        var gameEventData = State.Participations.Find(p =>
                        {
                            return p.GameEventId == description.Id;
                        });
                        // A saved record with no loaded bundle is fetched unless it already
                        // finished; an id with no saved record at all is new and always fetched.
                        if(gameEventData != null)
                        {
                            if(!gameEventData.Finished)
                                eventsForDownload.Add(description);
                        }
                        else
                            eventsForDownload.Add(description);
                    }
                }
            }
            // Missing events are flagged rather than removed here: CheckPastDue retires flagged
            // events on the next ComputeEventsAvailability pass, and LoadGameEventData discards
            // them on later loads.
            foreach (var gameEvent in GameEvents)
            {
                if(descriptions.Exists(x => x.Id == gameEvent.Value.GameEventId) == false)
                {
                    if (gameEvent.Value.IsDeletedFromServer == false)
                    {
                        gameEvent.Value.IsDeletedFromServer = true;
                        needSave = true;
                    }
                }
            }
            if (needSave)
            {
                Save();
            }

            // Ids are collected first and removed afterwards because removing from a Dictionary
            // while enumerating it throws.
            var idsToDelete = new List<long>();
            foreach (var pastDue in PastDueEvents)
            {
                if(descriptions.Exists(x => x.Id == pastDue.Value.GameEventId))
                    continue;
                idsToDelete.Add(pastDue.Value.GameEventId);
                ResetExpressionsCache(pastDue.Value.GameEvent);
                loader.RemoveCurrentBundle(pastDue.Value.GameEventId);
            }
            for (int i = 0; i < idsToDelete.Count; i++)
            {
                PastDueEvents.Remove(idsToDelete[i]);
            }

            return eventsForDownload;
        }

        /// <summary>
        /// Moves freshly prepared bundles into memory. An already-loaded event with the same id is
        /// dropped first, without the closed API call, so GameEvents.Add in LoadGameEventData does
        /// not hit a duplicate key. Returns true when at least one bundle was loaded; it does not
        /// save or run an availability pass itself.
        /// </summary>
        public bool CheckUpdates()
        {
            var needSave = false;
            var ids = downloader.GetAndClearPreparingIds();
            if(ids.Count > 0)
            {
                var loadedPreparingBundles = loader.TryToLoadPreparingBundles(ids);
                if(loadedPreparingBundles.Count > 0)
                {
                    needSave = true;
                    foreach (var bundle in loadedPreparingBundles)
                    {
                        if(GameEvents.TryGetValue(bundle.Id, out var data))
                        {
                            RemoveGameEvent(data, false, true);
                        }
                    }
                    // Marks every bundle as updated: an earlier NotParticipate becomes
                    // NotAvailable so the event is rolled again, and a Participate gets IsUpdated
                    // so the updated API call fires on the next pass.
                    LoadGameEventsData(loadedPreparingBundles, allEventsFromPreparing: true);
                }
            }
            return needSave;
        }

        /// <summary>
        /// fireApiEvent sends the closed API call, and any exception it throws is swallowed so
        /// removal continues. removeFromList clears the event's cached expressions and takes it out
        /// of GameEvents; the bundle on disk and the persisted record are untouched.
        /// </summary>
        private void RemoveGameEvent(GameEventData gameEvent, bool fireApiEvent, bool removeFromList)
        {
            OnGameEventRemoved?.Invoke(gameEvent);
            if(fireApiEvent)
            {
                try
                {
                    apiMethodEventClosed?.Invoke(new TGGameEvent(gameEvent, this, fileStorageController));
                } catch(Exception) { }
            }
            if(removeFromList)
            {
                ResetExpressionsCache(gameEvent.GameEvent);
                GameEvents.Remove(gameEvent.GameEventId);
            }
        }

        /// <summary>
        /// Prepared ids are handed to the loader together with loading the current bundles.
        /// appliedPreparedIds starts empty, and LoadGameEventData treats any id found in it
        /// afterwards as updated. Bundled default events are loaded last so they can replace older
        /// loaded copies.
        /// </summary>
        private void InitialLoadLocal()
        {
            var manifestsIds = downloader.GetAndClearPreparingIds();
            var appliedPreparedIds = new HashSet<long>();
            var loadedBundles = loader.ApplyPreparingAndLoadCurrentBundles(manifestsIds, appliedPreparedIds);
            LoadGameEventsData(loadedBundles, appliedPreparedIds);
            InitialLoadBundledEvents();
        }

        /// <summary>
        /// App-bundled default events are loaded unless a loaded copy is at least as new. When the
        /// bundled copy is newer, the loaded one and its current bundle file are removed and the
        /// bundled one is loaded as updated; e.g. equal UpdatedAt values keep the loaded copy.
        /// </summary>
        private void InitialLoadBundledEvents()
        {
            var defaultGameEvents = FileStorageController.GetDefaultGameEvents();
            for(var i = 0; i < defaultGameEvents.Count; i++)
            {
                var gameEvent = defaultGameEvents[i];
                var useDefaultEventBundle = false;
                if(GameEvents.TryGetValue(gameEvent.Id, out GameEventData data))
                {
                    if(data.GameEvent.UpdatedAt >= gameEvent.UpdatedAt)
                        continue;

                    useDefaultEventBundle = true;

                    RemoveGameEvent(data, false, true);
                    loader.RemoveCurrentBundle(gameEvent.Id);
                }
                var referenceFile = new ReferenceFile(FileSource.Event, gameEvent.Id);
                // Files listed for delayed download under this event's reference are attached to
                // it; with none listed, an empty list is set.
                if(!settings.Bundles.DelayedDownloadFiles.TryGetValue(referenceFile,
                                                                      out List<ManifestFile> manifestFiles))
                    manifestFiles = new List<ManifestFile>();
                fileStorageController.SetReference(manifestFiles, referenceFile, string.Empty);

                LoadGameEventData(gameEvent, null, useDefaultEventBundle);
            }
        }

        /// <summary>
        /// Sorts State.Participations in place, newest start first (the negated comparison reverses
        /// the order), and writes up to 50 participated ids as a JSON string array, overwriting the
        /// previous trait value. Finished and deleted events count too, as long as their
        /// participation is Participate; e.g. 60 such records give the 50 most recently started.
        /// </summary>
        private void WriteTrait()
        {
            var ids = new List<string>();
            State.Participations.Sort((g1, g2) => -g1.ParticipationStartTime.CompareTo(g2.ParticipationStartTime));

            foreach(var gameEvent in State.Participations)
            {
                if(gameEvent.Participation == ParticipationEnum.Participate)
                {
                    // The cached string id is used when set, otherwise the numeric id as text.
                    ids.Add(gameEvent.CachedStringId ?? gameEvent.GameEventId.ToString());
                    if(ids.Count >= MAX_PAST_DUE_GAME_EVENTS_IN_TRAIT)
                        break;
                }
            }
            var json = JsonDotNetSerializer.Instance.Serialize(ids);
            traitsController.SetStringTrait("$Engagement.PastEvents", json, UpdateTraitType.OverrideIfExists);
        }

        private void LoadGameEventsData(List<GameEvent> gameEvents, HashSet<long> appliedPreparingIds = null, bool allEventsFromPreparing = false)
        {
            for(var i = 0; i < gameEvents.Count; i++)
                LoadGameEventData(gameEvents[i], appliedPreparingIds, allEventsFromPreparing);
        }

        /// <summary>
        /// Returns true only when the event becomes active. Server-deleted events have their
        /// current bundle removed and are not kept; finished ones go to PastDueEvents.
        /// GameEvents.Add throws on an existing id, so callers remove any old entry first.
        /// </summary>
        private bool LoadGameEventData(GameEvent gameEvent, HashSet<long> appliedPreparingIds = null, bool eventIsUpdated = false)
        {
            var data = GetData(gameEvent);
            // The comparison with true covers a null set, which counts as not applied.
            if(eventIsUpdated || appliedPreparingIds?.Contains(data.GameEventId) == true)
            {
                if(data.Participation == ParticipationEnum.NotParticipate)
                    data.Participation = ParticipationEnum.NotAvailable;
                if(data.Participation == ParticipationEnum.Participate)
                    data.IsUpdated = true;
            }

            if(data.IsDeletedFromServer)
            {
                loader.RemoveCurrentBundle(data.GameEventId);
                return false;
            }
            if(data.Finished)
            {
                ProcessPastDueGameEvent(data);
                return false;
            }
            GameEvents.Add(data.GameEventId, data);
            return true;
        }

        /// <summary>
        /// Works on a copy because RemoveGameEvent changes GameEvents inside the loop.
        /// Non-exclusive events sort first, so one enrolled in this pass blocks exclusive events
        /// checked later through CheckExclusive. List.Sort is not stable, so the order within each
        /// group is not fixed.
        /// </summary>
        public void ComputeEventsAvailability()
        {
            var events = new List<GameEventData>(GameEvents.Values);
            events.Sort((g1, g2) =>
            {
                if(g1.GameEvent.Exclusive != g2.GameEvent.Exclusive)
                    return g1.GameEvent.Exclusive ? 1 : -1;
                return 0;
            });

            for(var i = 0; i < events.Count; i++)
            {
                var eventData = events[i];
                // An expired or server-deleted event gets the closed API call, leaves GameEvents
                // and moves to PastDueEvents, which applies its mutations once if it was
                // participated.
                if(CheckPastDue(eventData))
                {
                    RemoveGameEvent(eventData, true, true);
                    ProcessPastDueGameEvent(eventData);
                    continue;
                }
                
                // Participate and NotParticipate are final decisions; any other state is checked
                // again on every pass.
                var computed = eventData.Participation == ParticipationEnum.Participate || eventData.Participation == ParticipationEnum.NotParticipate;
                if(computed == false)
                    UpdateParticipation(eventData);

                if(eventData.Participation == ParticipationEnum.Participate)
                    ProcessActiveGameEvent(eventData, computed == false);
            }

            WriteTrait();
            Save();
        }

        /// <summary>
        /// Reuses the persisted record for this id, refreshing its GameEvent and cached string id;
        /// otherwise a new record is created and appended, so each id has at most one record.
        /// </summary>
        private GameEventData GetData(GameEvent gameEvent)
        {
            var data = State.Participations.Find(x => x.GameEventId == gameEvent.Id);
            if(data != null)
            {
                data.GameEvent = gameEvent;
                data.CachedStringId = gameEvent.Id.ToString();
            }
            else
            {
                data = new GameEventData(gameEvent);
                State.Participations.Add(data);
            }
            return data;
        }
        
        /// <summary>
        /// Returns true only when it makes a new Participate or NotParticipate decision. The order
        /// is the availability checks, then the optional custom hook, then the random exposure
        /// roll. An exception from the hook is logged and treated as passing.
        /// </summary>
        private bool UpdateParticipation(GameEventData eventData)
        {
            if(CheckAvailable(eventData) == false)
                return false;

            if(eventData.Participation == ParticipationEnum.Participate || eventData.Participation == ParticipationEnum.NotParticipate)
                return false;
            
            var condition = TGGameEvents.CustomAvailabilityChecking;
            if(condition != null)
            {
                try
                {
                    var userParticipation = condition(new TGGameEvent(eventData, this, fileStorageController));
                    if(userParticipation)
                    {
                        TGDebug.Bundles.Log("GameEventsManager:: Participate in event \"{0}\" ({1}) is possible (TGGameEvents.GameEventParticipationAdditionalChecking result).", eventData.GameEvent.Name, eventData.CachedStringId);
                    }
                    else
                    {
                        eventData.Participation = ParticipationEnum.NotAvailable;
                        TGDebug.Bundles.Log("GameEventsManager:: Participate in event \"{0}\" ({1}) is not possible (TGGameEvents.GameEventParticipationAdditionalChecking result).", eventData.GameEvent.Name, eventData.CachedStringId);
                        return false;
                    }
                }
                catch(Exception ex)
                {
                    TGDebug.Bundles.LogError("GameEventsManager:: GameEventAvailabilityCustomChecking for event \"{0}\" ({1}) has an error! {2}",  eventData.GameEvent.Name, eventData.CachedStringId, ex.ToString());
                }
            }

            // Exposure acts as the enrollment chance: e.g. with Exposure 0.25 a roll of 0.1
            // enrolls, while a roll of 0.6 gives NotParticipate, which stays final unless an
            // updated bundle resets it to NotAvailable.
            if(RandomUtils.Float() < eventData.GameEvent.Exposure)
            {
                eventData.Participation = ParticipationEnum.Participate;
                // Duration-based events measure their end from this local start time in
                // CheckPastDue.
                eventData.ParticipationStartTime = IndependentClock.ReliableLocalTime;
                TGDebug.Bundles.Log("GameEventsManager:: Participate in event \"{0}\" ({1}).", eventData.GameEvent.Name, eventData.CachedStringId);
            }
            else
            {
                eventData.Participation = ParticipationEnum.NotParticipate;
                TGDebug.Bundles.Log("GameEventsManager:: Not participate in event \"{0}\" ({1}).", eventData.GameEvent.Name, eventData.CachedStringId);
            }

            return true;
        }

        /// <summary>
        /// Returns true when the event should be retired, setting Finished in the time-based cases
        /// but not for server-deleted events. A participated duration event ends strictly after
        /// start plus Duration seconds; e.g. a start of 10:00 with Duration 3600 expires after
        /// 11:00. Any other event ends once the current time reaches EndDate, compared in device
        /// local time or in UTC depending on UseDeviceTime.
        /// </summary>
        private bool CheckPastDue(GameEventData data)
        {
            if(data.IsDeletedFromServer)
            {
                TGDebug.Bundles.Log("GameEventsManager:: Event \"{0}\" ({1}) is deleted from server!", data.GameEvent.Name, data.CachedStringId);
                return true;
            }
            if(data.Participation == ParticipationEnum.Participate && data.GameEvent.UseDuration)
            {
                var endTime = data.ParticipationStartTime + TimeSpan.FromSeconds(data.GameEvent.Duration);
                var currentTime = IndependentClock.ReliableLocalTime;
                if(currentTime > endTime)
                {
                    TGDebug.Bundles.Log("GameEventsManager:: Event \"{0}\" ({1}) is past due ({2} >= {3})!", data.GameEvent.Name,
                                        data.CachedStringId, currentTime.ToString(CultureInfo.InvariantCulture),
                                        endTime.ToString(CultureInfo.InvariantCulture));
                    data.Finished = true;
                    return true;
                }
            }
            else
            {
                DateTime currentTime, endTime;
                if(data.GameEvent.UseDeviceTime)
                {
                    currentTime = IndependentClock.ReliableLocalTime;
                    endTime = data.GameEvent.EndDate;
                }
                else
                {
                    currentTime = IndependentClock.ReliableUtcTime;
                    endTime = data.GameEvent.EndDate.ToUniversalTime();
                }
                var finished = currentTime >= endTime;
                if(finished)
                {
                    TGDebug.Bundles.Log("GameEventsManager:: Event \"{0}\" ({1}) is past due ({2} <= {3})!", data.GameEvent.Name,
                                        data.CachedStringId, endTime.ToString(CultureInfo.InvariantCulture),
                                        currentTime.ToString(CultureInfo.InvariantCulture));
                    data.Finished = true;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Calls CheckPastDue first, which may set Finished. Any state other than NotAvailable and
        /// Undefined passes straight through. Otherwise the start date, minimum version, target
        /// segment and exclusivity are checked in that order, and the first failure sets
        /// NotAvailable.
        /// </summary>
        private bool CheckAvailable(GameEventData data)
        {
            if(CheckPastDue(data))
            {
                TGDebug.Bundles.LogWarning("GameEventsManager:: Trying to update past due game event \"{0}\" ({1})!", data.GameEvent.Name, data.CachedStringId);
                return false;
            }

            if(data.Participation != ParticipationEnum.NotAvailable && data.Participation != ParticipationEnum.Undefined)
                return true;

            DateTime currentTime, startTime;
            if(data.GameEvent.UseDeviceTime)
            {
                currentTime = IndependentClock.ReliableLocalTime;
                startTime = data.GameEvent.StartDate;
            }
            else
            {
                currentTime = IndependentClock.ReliableUtcTime;
                startTime = data.GameEvent.StartDate.ToUniversalTime();
            }

            if(currentTime < startTime)
            {
                data.Participation = ParticipationEnum.NotAvailable;
                TGDebug.Bundles.Log("GameEventsManager:: Event \"{0}\" ({1}) not available yet. The start date ({2}) has not yet come ({3}).", data.GameEvent.Name,
                                    data.CachedStringId, startTime.ToString(CultureInfo.InvariantCulture),
                                    currentTime.ToString(CultureInfo.InvariantCulture));
                return false;
            }

            // An unparsable MinVersion logs a warning and falls back to 0.0.0, which passes the
            // check. Otherwise e.g. MinVersion "2.1" against app version 2.0.5 blocks the event.
            var minVersion = new Version("0.0.0");
            try
            {
                minVersion = new Version(data.GameEvent.MinVersion);
            }
            catch(Exception e)
            {
                TGDebug.Bundles.LogWarning("GameEventsManager:: Event \"{0}\" ({1}) has invalid version \"{2}\". {3}", data.GameEvent.Name, data.CachedStringId, data.GameEvent.MinVersion, e.Message);
            }
            if(minVersion > applicationVersion)
            {
                data.Participation = ParticipationEnum.NotAvailable;
                TGDebug.Bundles.Log("GameEventsManager:: Event \"{0}\" ({1})  not available yet. Current game version ({2}) is less then needed ({3}).", data.GameEvent.Name, data.CachedStringId, applicationVersion.ToString(), minVersion.ToString());
                return false;
            }

            // Evaluated through the caching executor; a null segment means no restriction.
            if(data.GameEvent.TargetSegment != null)
            {
                var result = expressionExecutor.EvaluatePredicateExpression(data.GameEvent.TargetSegment);
                if(result == false)
                {
                    data.Participation = ParticipationEnum.NotAvailable;
                    TGDebug.Bundles.Log("GameEventsManager::Event \"{0}\" ({1})  has false target segment condition.", data.GameEvent.Name, data.CachedStringId);
                    return false;
                }
            }

            if(CheckExclusive(data.GameEvent) == false)
            {
                data.Participation = ParticipationEnum.NotAvailable;
                TGDebug.Bundles.Log("GameEventsManager:: Event \"{0}\" ({1}) not available yet. {2}", data.GameEvent.Name, data.CachedStringId, data.GameEvent.Exclusive ? "This is exclusive game event, but some events already activated." : "Some exclusive game event is activate.");
                return false;
            }

            return true;
        }

        /// <summary>
        /// An exclusive event needs no active event to be participated; a non-exclusive one needs
        /// no participated exclusive event. The event's own entry is in GameEvents too, but it
        /// never counts, because only NotAvailable or Undefined events reach this check.
        /// </summary>
        private bool CheckExclusive(GameEvent gameEvent)
        {
            if(gameEvent.Exclusive)
            {
                foreach(KeyValuePair<long,GameEventData> kv in GameEvents)
                {
                    if(kv.Value.Participation == ParticipationEnum.Participate)
                        return false;
                }
                return true;
            }

            foreach(KeyValuePair<long,GameEventData> kv in GameEvents)
            {
                if(kv.Value.GameEvent.Exclusive && kv.Value.Participation == ParticipationEnum.Participate)
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Manual override for active events only; unknown ids and unchanged choices return without
        /// saving. Switching on resets the start time. The next pass treats the event as already
        /// decided, so it gets mutations and the auto-enroll event but no enroll API call or start
        /// analytics.
        /// </summary>
        public void ChangeParticipation(long gameEventId, bool participation)
        {
            if(GameEvents.TryGetValue(gameEventId, out GameEventData data) == false)
                return;
            if(data.Participation == ParticipationEnum.NotParticipate && participation == false)
                return;
            if(data.Participation == ParticipationEnum.Participate && participation == true)
                return;
            data.Participation = participation ? ParticipationEnum.Participate : ParticipationEnum.NotParticipate;
            if(participation)
                data.ParticipationStartTime = IndependentClock.ReliableLocalTime;
            Save();
        }

        /// <summary>
        /// A target segment change re-evaluates availability and saves, but only with
        /// auto-enrolling on. Any other segment change re-evaluates mutations only for active
        /// events that allow dynamic mutations.
        /// </summary>
        public void InvalidSegment(long eventId, bool isTargetSegment, ConfigMutation mutation, ConfigMutationSegment segment)
        {
            if(isTargetSegment)
            {
                if(autoEnrolling)
                    RecalculateAvailability(eventId, true);
            }
            else
            {
                if(GameEvents.TryGetValue(eventId, out GameEventData data))
                {
                    if(data.GameEvent.AllowDynamicMutations)
                    {
                        RecalculateMutations(data.GameEvent);
                    }
                }
            }
        }
                
        /// <summary>
        /// Only active, still-undecided events are recalculated; final decisions are left alone.
        /// </summary>
        private bool RecalculateAvailability(long eventId, bool save = false)
        {
            if(GameEvents.TryGetValue(eventId, out GameEventData data) == false)
                return false;

            if(data.Participation == ParticipationEnum.Participate || data.Participation == ParticipationEnum.NotParticipate)
                return false;

            return RecalculateAvailability(data, save);
        }
        
        /// <summary>
        /// Evaluates every segment formula of every mutation and activates each segment according
        /// to its result, storing nothing in CachedMutationResults.
        /// </summary>
        private void RecalculateMutations(GameEvent gameEvent)
        {
            MeasureController.MeasureStart("RecalculateMutations()");
            foreach(var mutation in gameEvent.Mutations)
            {
                foreach(var segment in mutation.Segments)
                {
                    var result = expressionExecutor.EvaluatePredicateExpression(segment.Formula);
                    gameEvent.ActivateMutationSegment(mutation, segment, result);
                }
            }
            MeasureController.MeasureEnd("RecalculateMutations()");
        }

        /// <summary>
        /// Mutations are applied at most once here, and only for participated events, so a retired
        /// event keeps the mutation state it had.
        /// </summary>
        private void ProcessPastDueGameEvent(GameEventData data)
        {
            if(!data.MutationsCalculated)
            {
                if(data.Participation == ParticipationEnum.Participate)
                    ApplyMutations(data);
            }
            PastDueEvents[data.GameEventId] = data;
        }

        /// <summary>
        /// Mutations are applied on every call. A new enrollment sends start analytics with the end
        /// time (start plus Duration, or EndDate) and the enroll API call; otherwise a pending
        /// IsUpdated sends the updated API call once and clears the flag.
        /// </summary>
        private void ProcessActiveGameEvent(GameEventData data, bool isNew)
        {
            ApplyMutations(data);
            OnGameEventAutoEnroll?.Invoke(data);
            if(isNew)
            {
                var endTime = data.GameEvent.UseDuration
                                  ? data.ParticipationStartTime + TimeSpan.FromSeconds(data.GameEvent.Duration)
                                  : data.GameEvent.EndDate;
                systemAnalytics.SendGameEventStart(data.GameEventId, endTime);
                apiMethodEventEnrollDelegate?.Invoke(new TGGameEvent(data, this, fileStorageController));
            }
            else
            {
                if(data.IsUpdated)
                {
                    apiMethodEventUpdatedDelegate?.Invoke(new TGGameEvent(data, this, fileStorageController));
                    data.IsUpdated = false;
                }
            }
        }

        /// <summary>
        /// Dynamic events evaluate their formulas live. Static events evaluate them once, recording
        /// the indices of the active segments per mutation in CachedMutationResults on the
        /// persisted record, and later calls replay that cache so the results stay fixed. E.g.
        /// formulas giving true, false, true store [0, 2]; a replay activates 0 and 2 and
        /// deactivates 1. Mutations with no cached entry are skipped on replay.
        /// </summary>
        private void ApplyMutations(GameEventData data)
        {
            if(data.GameEvent.AllowDynamicMutations)
            {
                RecalculateMutations(data.GameEvent);
            }
            else
            {
                if(data.CachedMutationResults == null)
                {
                    data.CachedMutationResults = new List<MutationResult>();
                    foreach (ConfigMutation mutation in data.GameEvent.Mutations)
                    {
                        MutationResult mResult = new MutationResult(mutation.Id);
                        for (var i = 0; i < mutation.Segments.Count; i++)
                        {
                            ConfigMutationSegment segment = mutation.Segments[i];
                            var result = expressionExecutor.EvaluatePredicateExpression(segment.Formula);
                            data.GameEvent.ActivateMutationSegment(mutation, segment, result);
                            if(result)
                            {
                                mResult.ActiveSegments.Add(i);
                            }
                        }
                        data.CachedMutationResults.Add(mResult);
                    }
                }
                else
                {
                    foreach(ConfigMutation mutation in data.GameEvent.Mutations)
                    {
                        var mResult = data.CachedMutationResults.Find(m => m.MutationId == mutation.Id);
                        if(mResult == null)
                            continue;
                        for (var i = 0; i < mutation.Segments.Count; i++)
                        {
                            var result = mResult.ActiveSegments.Exists(s => i == s);
                            data.GameEvent.ActivateMutationSegment(mutation, mutation.Segments[i], result);
                        }
                    }
                }
            }
            data.MutationsCalculated = true;
        }

        /// <summary>
        /// The previous participation is captured so that an event that just reached Participate is
        /// handled as a new enrollment. Saves only when asked and a decision was made.
        /// </summary>
        private bool RecalculateAvailability(GameEventData data, bool save = false)
        {
            var wasUn = data.Participation;
            if(UpdateParticipation(data))
            {
                if(data.Participation == ParticipationEnum.Participate)
                    ProcessActiveGameEvent(data, wasUn != ParticipationEnum.Participate);
                if(save)
                    Save();
                return true;
            }
            return false;
        }
        
        /// <summary>
        /// Ends an active event early: it is marked finished, removed (with the closed API call
        /// only if participated), moved to PastDueEvents and saved. Unknown ids only log a warning.
        /// </summary>
        public void FinishGameEvent(long id)
        {
            if(this.GameEvents.TryGetValue(id, out var gameEvent) == false)
            {
                TGDebug.Bundles.LogWarning("GameEventsController:: Can't find game event with id \"{0}\".", id.ToString());
                return;
            }
            gameEvent.Finished = true;
            RemoveGameEvent(gameEvent, gameEvent.Participation == ParticipationEnum.Participate, true);
            ProcessPastDueGameEvent(gameEvent);
            Save();
        }
        
        /// <summary>
        /// Clears the cached results of the target segment and of every mutation segment formula,
        /// so a replaced bundle's expressions are not reused.
        /// </summary>
        private void ResetExpressionsCache(GameEvent gameEvent)
        {
            if(gameEvent.TargetSegment != null)
            {
                expressionExecutor.ClearCachedExpression(gameEvent.TargetSegment);
            }
            foreach(var mutation in gameEvent.Mutations)
            {
                foreach(var segment in mutation.Segments)
                {
                    expressionExecutor.ClearCachedExpression(segment.Formula);
                }
            }
        }
        
        /// <summary>
        /// Forgets a past-due event and deletes its current bundle. The record stays in
        /// State.Participations, and its Finished flag keeps MetadataListWasDownloaded from
        /// requesting the event again.
        /// </summary>
        public void RemovePastDueGameEvent(long id)
        {
            if(this.PastDueEvents.TryGetValue(id, out var gameEvent) == false)
            {
                TGDebug.Bundles.LogWarning("GameEventsController:: Can't find past due game event with id \"{0}\".", id.ToString());
                return;
            }
            this.PastDueEvents.Remove(id);
            ResetExpressionsCache(gameEvent.GameEvent);
            loader.RemoveCurrentBundle(gameEvent.GameEventId);
        }
    }
}
