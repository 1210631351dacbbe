/*
 * Keeps local game event bundles in step with the server list and decides the player's
 * participation in each event. Construction loads saved state, imports an older participation file
 * once, and promotes bundles downloaded earlier from the preparing folder to the current one. It
 * then reads every local event config and starts a remote download. That download fetches the
 * event list, flags events gone from the server and loads changed bundles, recording their ids for
 * CheckUpdates to promote and reload. ComputeEventsAvailability then retires expired events into
 * PastDueEvents, enrolls eligible ones, applies their mutations and writes the participation
 * trait.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using SyleRex.TG.Bundles.Config;
using SyleRex.TG.Bundles.Downloader;
using SyleRex.TG.Bundles.Evaluator;
using SyleRex.TG.Bundles.Events;
using SyleRex.TG.Core;
using SyleRex.TG.Core.Persistence;
using SyleRex.TG.Core.Utils;
using SyleRex.TG.General.Traits;
using SyleRex.TG.Json;
using SyleRex.TG.Mediator.Analytics;
using SyleRex.TG.Mediator.Controller;
using SyleRex.TG.Mediator.Utils;
using SyleRex.TG.Tools;

namespace SyleRex.TG.Bundles {
  public class GameEventsController : ControllerWithSave<GameEventControllerState>, IMigratable {
    /// <summary>
    /// Caps how many event ids are written into the past events trait.
    /// </summary>
    private const int MAX_PAST_DUE_GAME_EVENTS_IN_TRAIT = 50;

    /// <summary>
    /// Active events loaded from defaults or bundles. Each entry is the same object as its record
    /// in State.Participations.
    /// </summary>
    public List<GameEventData> GameEvents = new List<GameEventData>();
    /// <summary>
    /// Finished events, kept with their files until the server list no longer contains them or
    /// RemovePastDueGameEvent is called.
    /// </summary>
    public List<GameEventData> PastDueEvents = new List<GameEventData>();
    public event Action<GameEventData> OnGameEventAutoEnroll;
    public event Action<GameEventData> OnGameEventRemoved;
    /// <summary>
    /// Raised after a bundle download completes while auto-enrolling is on.
    /// </summary>
    public event Action RequireUpdate;

    private bool autoEnrolling;
    private bool dontLoadRemoteBundles;
    /// <summary>
    /// Set while the event list or bundles are downloading; DownloadRemote returns early while it
    /// is true.
    /// </summary>
    private bool downloadIsProcessing;
    /// <summary>
    /// Counts calls that fetch the event list, retries included; once it passes three, fetching
    /// stops.
    /// </summary>
    private int configLoadAttempt;
    private FileStorageController fileStorageController;

    private readonly TraitsController traitsController;
    private readonly BoolExpressionExecutorWithCache expressionExecutor;
    /// <summary>
    /// These call TGConfig methods by name when an event is enrolled, updated or closed.
    /// </summary>
    private readonly SafeApiMethodExecutor<TGGameEvent> apiMethodEventEnrollDelegate;
    private readonly SafeApiMethodExecutor<TGGameEvent> apiMethodEventUpdatedDelegate;
    private readonly SafeApiMethodExecutor<TGGameEvent> apiMethodEventClosed;
    private readonly SystemAnalyticsController systemAnalytics;

    private readonly Version applicationVersion;
    
    /// <summary>
    /// The order matters. State must be loaded before the migration reads it. CheckLocalUpdates
    /// must run before LoadLocal, so bundles finished in an earlier session are read from the
    /// current folder. The remote download starts last.
    /// </summary>
    public GameEventsController( FileStorageController storageController, TraitsController traitsController, ExpressionExecutor expressionExecutor, Version applicationVersion, 
      SystemAnalyticsController systemAnalytics ) : base( TGFilesPaths.Bundles.GameEventsControllerState, true, false ) {
      this.traitsController = traitsController;
      this.applicationVersion = applicationVersion;
      this.systemAnalytics = systemAnalytics;
      this.expressionExecutor = new BoolExpressionExecutorWithCache( expressionExecutor );
      autoEnrolling = settings.Bundles.GameEventsAutoEnrolling;
      dontLoadRemoteBundles = settings.Bundles.DontLoadRemoteBundles;
      
      fileStorageController = storageController;
      
      MeasureController.MeasureStart( "CreateApiDelegates()" );
      apiMethodEventEnrollDelegate = new SafeApiMethodExecutor<TGGameEvent>( typeof( TGConfig ), "RaiseGameEventEnroll" );
      apiMethodEventUpdatedDelegate = new SafeApiMethodExecutor<TGGameEvent>( typeof( TGConfig ), "RaiseGameEventUpdated" );
      apiMethodEventClosed = new SafeApiMethodExecutor<TGGameEvent>( typeof( TGConfig ), "RaiseGameEventClosed" );
      MeasureController.MeasureEnd( "CreateApiDelegates()" );

      Load( new GameEventControllerState(), true, true );
      MigrateFromOldState();

      MeasureController.MeasureStart( "CheckLocalUpdates()" );
      CheckLocalUpdates();
      MeasureController.MeasureEnd( "CheckLocalUpdates()" );

      MeasureController.MeasureStart( "LoadLocal()" );
      LoadLocal();
      MeasureController.MeasureEnd( "LoadLocal()" );

      DownloadRemote();
    }

    /// <summary>
    /// A State.Version below 1 means the old participation file has not been imported yet.
    /// </summary>
    public bool IsMigrationAvailable() => State.Version < 1;
    
    public void Migrate() {
      LoadOld();
      
      // Raising the version and saving makes the import run only once.
      State.Version = 1;
      Save();
    }

    private void MigrateFromOldState() {
      if (IsMigrationAvailable()) {
        Migrate();
      }
    }

    /// <summary>
    /// Imports participation records from the older file, keyed by event id. Ids already present in
    /// State.Participations keep their current record.
    /// </summary>
    private void LoadOld() {
      var oldFile = StringUtils.CombinePath( TGFilesPaths.PersistentDataPath, "eventsParticipation.tg" );
      var pManager = new PersistenceManager( oldFile, settings.AppIdString, true );
      Dictionary<int, ParticipateData> oldState;
    
      var loadingResult = pManager.Load( null, out oldState, false, true );
      if (loadingResult.Result == LoadingResultEnum.Success && oldState != null) {
        foreach (var oldParticipate in oldState) {
          if (!State.Participations.Exists( x => x.GameEventId == oldParticipate.Key )) {
            // Defaults to now when the old data holds no start time.
            var participationStartTime = IndependentClock.ReliableNow;

            if (oldParticipate.Value.Data != null) {
              var jObject = JObject.Parse( oldParticipate.Value.Data );
              if (jObject != null) {
                var participationStartTimeOld = jObject["ParticipateStartTime"];
                if (participationStartTimeOld != null) {
                  participationStartTime = participationStartTimeOld.ToObject<DateTime>();
                }
              }
            }

            State.Participations.Add( new GameEventData {
              GameEventId = oldParticipate.Key,
              Participation = oldParticipate.Value.Participation,
              Finished = oldParticipate.Value.Finished,
              ParticipationStartTime = participationStartTime
            } );
          }
        }

        // The old file is deleted only after a successful load; if loading fails it is left in
        // place.
        File.Delete( oldFile );
      }
    }

    /// <summary>
    /// Starts fetching the remote event list, unless remote bundles are disabled in settings or a
    /// fetch is already running.
    /// </summary>
    public void DownloadRemote() {
      if (dontLoadRemoteBundles) {
        return;
      }

      if (downloadIsProcessing) {
        return;
      }
    
      LoadRemote( loadedId => {
        // The id is saved at once, so after a restart the constructor's CheckLocalUpdates still
        // handles it.
        State.DownloadedEvents.Add( loadedId );
        Save();

        if (autoEnrolling) {
          ConfigDebug.Log( "GameEventsController:: Auto Enrolling new events" );
          RequireUpdate?.Invoke();
        }
      } );
    }

    /// <summary>
    /// Promotes downloaded bundles and reloads them, returning true when at least one id was
    /// promoted. Events being replaced are first dropped from GameEvents without the closed API
    /// event. They are added again when their bundle loads.
    /// </summary>
    public bool CheckUpdates() {
      var hasChanges = false;

      var removeList = CheckLocalUpdates();
      if (removeList.Count > 0) {
        hasChanges = true;
        foreach (long id in removeList) {
          var removeIndex = GameEvents.FindIndex( e => e.GameEvent.Id == id );

          if (removeIndex >= 0) {
            var gameEvent = GameEvents[removeIndex];
            // A declined event becomes NotAvailable, so its participation is decided again after
            // the reload.
            if (gameEvent.Participation == ParticipationEnum.NotParticipate) {
              gameEvent.Participation = ParticipationEnum.NotAvailable;
            }
            RemoveGameEvent( GameEvents[removeIndex], false, removeIndex );
          }
        }

        // HandleItemsList returns ids whose new bundle failed and whose earlier version was
        // restored. These ids are handled a second time to load that restored version. The result
        // of the second pass is not used.
        var mgs = HandleItemsList( removeList );
        if (mgs.Count > 0) {
          HandleItemsList( mgs );
        }
      }

      return hasChanges;
    }

    /// <summary>
    /// Raises OnGameEventRemoved, then the closed API event if asked, with its exceptions
    /// swallowed. When given an index, it also clears the event's cached expressions and removes
    /// the entry from GameEvents. That index must point at gameEvent in GameEvents.
    /// </summary>
    private void RemoveGameEvent( GameEventData gameEvent, bool fireApiEvent, int oldGameEventIndex = -1 ) {
      OnGameEventRemoved?.Invoke( gameEvent );
      if (fireApiEvent) {
        try {
          apiMethodEventClosed.Invoke( new TGGameEvent( gameEvent, this, fileStorageController ) );
        } catch (Exception) { }
      }
      if (oldGameEventIndex != -1) {
        ResetExpressionsCache( gameEvent.GameEvent );
        GameEvents.RemoveAt( oldGameEventIndex );
      }
    }

    /// <summary>
    /// Default events load first, then every subfolder of the current events folder whose name
    /// parses as an integer.
    /// </summary>
    private void LoadLocal() {
      LoadDefaultGameEvents();
      
      if (Directory.Exists( TGFilesPaths.Bundles.Current.EventsFolder )) {
        List<long> processList = new List<long>();
        var itemsList = Directory.GetDirectories( TGFilesPaths.Bundles.Current.EventsFolder );

        var processItems = new List<long>();
        foreach (string item in itemsList) {
          var itemName = Path.GetFileName( item );
          // Folders whose names are not numbers are skipped.
          if (int.TryParse( itemName, out var itemNameId )) {
            processItems.Add( itemNameId );
          }
        }

        // Uses the same two passes as CheckUpdates, so ids rolled back to their old copy are
        // loaded again.
        processList = HandleItemsList( processItems );
        if (processList.Count > 0) {
          HandleItemsList( processList );
        }
        
        Save();
      }
    }

    /// <summary>
    /// Stores up to 50 ids of participated events as a JSON array in the "$Engagement.PastEvents"
    /// string trait, newest participation first.
    /// </summary>
    private void WriteTrait() {
      List<string> pastEventIds = new List<string>();

      // Sorts the saved list in place by ParticipationStartTime, descending, so the saved order
      // changes too.
      State.Participations.Sort( (g1, g2) => -g1.ParticipationStartTime.CompareTo( g2.ParticipationStartTime ) );
      
      foreach (GameEventData gameEvent in State.Participations) {
        if (gameEvent.Participation == ParticipationEnum.Participate) {
          // StringId is JsonIgnore and stays null on records restored from the saved state until
          // GetData sets it, so the numeric id is used as a fallback.
          pastEventIds.Add( gameEvent.StringId ?? gameEvent.GameEventId.ToString() );
          if (pastEventIds.Count >= MAX_PAST_DUE_GAME_EVENTS_IN_TRAIT) {
            break;
          }
        }
      }
      
      var traitValue  = BaseSingleton<JsonDotNetSerializer>.Instance.Serialize( pastEventIds );
      traitsController.SetStringTrait(  "$Engagement.PastEvents", traitValue, UpdateTraitType.OverrideIfExists );
    }

    /// <summary>
    /// Default events are added with no manifest file list, so AddGameEventToList gives them an
    /// empty UsedFiles list.
    /// </summary>
    private void LoadDefaultGameEvents() {
      var defaultGameEvents = FileStorageController.GetDefautGameEvents();

      foreach (var gameEventFile in defaultGameEvents) {
        var gameEvent = BaseSingleton<JsonDotNetSerializer>.Instance.Deserialize<GameEvent>( gameEventFile );
        AddGameEventToList( gameEvent, null );
      }
    }

    /// <summary>
    /// Rotates each downloaded bundle into place: the old copy is deleted, the current folder moves
    /// to old, and the preparing folder moves to current. Returns the rotated ids and clears
    /// DownloadedEvents. The old copy is what UndoApplyingItem restores when the new bundle fails
    /// to load.
    /// </summary>
    private List<long> CheckLocalUpdates() {
      List<long> removeList = new List<long>();

      if (State.DownloadedEvents.Count > 0) {
        for (int i = 0; i < State.DownloadedEvents.Count; i++) {
          string itemName = State.DownloadedEvents[i].ToString();
          string itemCurr = StringUtils.CombinePath( TGFilesPaths.Bundles.Current.EventsFolder, itemName );
          string itemPrep = StringUtils.CombinePath( TGFilesPaths.Bundles.Preparing.EventsFolder, itemName );
          string itemOld = StringUtils.CombinePath( TGFilesPaths.Bundles.Old.EventsFolder, itemName );

          FileUtils.DirectoryDelete( itemOld );
          FileUtils.DirectoryMove( itemCurr, itemOld, true );
          FileUtils.DirectoryMove( itemPrep, itemCurr, true );

          removeList.Add( State.DownloadedEvents[i] );
        }

        State.DownloadedEvents.Clear();
        Save();
      }
    
      return removeList;
    }

    /// <summary>
    /// Loads the manifest and the config for each id from its folder under the current events
    /// folder; valid events go through AddGameEventToList. On any failure, UndoApplyingItem rolls
    /// the folder back. Ids that had an old copy to fall back on are returned for another pass.
    /// </summary>
    private List<long> HandleItemsList( List<long> paths ) {
      List<long> removeList = new List<long>();

      foreach (var item in paths) {
        var milestoneManifestFile = StringUtils.CombinePath( TGFilesPaths.Bundles.Current.EventsFolder, item.ToString(), "manifest.json" );
        var pManager = new BundlePersistenceManager( milestoneManifestFile, settings.AppIdString );
        string loadedManifest;
        LoadingResult loadingResult = pManager.Load( null, out loadedManifest, false, true );
        switch (loadingResult.Result) {
          case LoadingResultEnum.FileNotExists:
            ConfigDebug.LogError( "GameEventsController:: HandleItemsList. Game event ({0}) manifest is not exists. ", item.ToString() );
            if (UndoApplyingItem( item )) {
              removeList.Add( item );
            }
            break;
          case LoadingResultEnum.ParsingFailed:
            ConfigDebug.LogError( "GameEventsController:: HandleItemsList. Reading game event ({0}) manifest failed. {1}", item.ToString(), loadingResult.ErrorMessage );
            if (UndoApplyingItem( item )) {
              removeList.Add( item );
            }
            break;
          default:
            BundleManifest bundleManifest;
            try {
              bundleManifest = JToken.Parse( loadedManifest ).ToObject<BundleManifest>();
            } catch (Exception) {
              ConfigDebug.LogWarning( "GameEventsController:: HandleItemsList. Parse game event ({0}) manifest failed. ", item.ToString() );
              if (UndoApplyingItem( item )) {
                removeList.Add( item );
              }
              break;
            }

            var incorrectFilesFound = false;
            // Every file not marked for delayed download must be known to the file storage
            // controller or exist inside the event's folder. One missing file rejects the whole
            // bundle.
            foreach (var file in bundleManifest.Files) {
              if (file.DelayedDownload) {
                continue;
              }

              if (fileStorageController.FileExists( file.Location )) {
                continue;
              }

              var fileFullPath = StringUtils.CombinePath( TGFilesPaths.Bundles.Current.EventsFolder, item.ToString(), FileStorageController.LocationToFileName( file.Location ) );
              if (FileUtils.FileExists( fileFullPath )) {
                continue;
              }
            
              ConfigDebug.LogWarning( "GameEventsController:: File \"{0}\" is not exists. Removing bad game event ({1}).", fileFullPath, item.ToString() );
              incorrectFilesFound = true;
              break;
            }

            if (incorrectFilesFound) {
              if (UndoApplyingItem( item )) {
                removeList.Add( item );
              }

              break;
            }

            // The config is read only after the manifest and its files pass the checks.
            var gameEventFile = StringUtils.CombinePath( TGFilesPaths.Bundles.Current.EventsFolder, item.ToString(), "config.json" );
            pManager = new BundlePersistenceManager( gameEventFile, settings.AppIdString );
            string loadedConfig;
            loadingResult = pManager.Load( null, out loadedConfig, false, true );
            switch (loadingResult.Result) {
              case LoadingResultEnum.FileNotExists:
                ConfigDebug.LogError( "GameEventsController:: HandleItemsList. Game event ({0}) config is not exists. ", item.ToString() );
                if (UndoApplyingItem( item )) {
                  removeList.Add( item );
                }
                break;
              case LoadingResultEnum.ParsingFailed:
                ConfigDebug.LogError( "GameEventsController:: HandleItemsList. Reading game event ({0}) config failed. {1}", item.ToString(), loadingResult.ErrorMessage );
                if (UndoApplyingItem( item )) {
                  removeList.Add( item );
                }
                break;
              default:
                GameEvent gameEvent;
                try {
                  gameEvent = BaseSingleton<JsonDotNetSerializer>.Instance.Deserialize<GameEvent>( loadedConfig );
                }
                catch (Exception e) {
                  ConfigDebug.LogWarning( "GameEventsController:: HandleItemsList. Parse game event ({0}) config failed.\nJson: \"{1}\"\nError: \"{2}\"\nStack trace:\n{3}", 
                    item.ToString(), loadedConfig, e.Message, e.StackTrace );
                  if (UndoApplyingItem( item )) {
                    removeList.Add( item );
                  }
                  break;
                }
                // Passes the manifest's file list so that participation can later set references
                // to these files.
                AddGameEventToList( gameEvent, bundleManifest.Files );
                break;
            }
            break;
        }
      }

      return removeList;
    }
    
    /// <summary>
    /// GetData returns the single saved record for this event id. Loading the same event again
    /// therefore updates that record, and Contains keeps it from being listed twice.
    /// </summary>
    private void AddGameEventToList( GameEvent gameEvent, List<ManifestFile> files ) {
      var data = GetData( gameEvent );

      // An event flagged as removed from the server has its files deleted and is not listed.
      if (data.IsDeletedFromServer) {
        RemoveFilesForGameEvent( data.GameEventId );
        return;
      }
      
      // Finished events go straight to the past-due list instead of GameEvents.
      if (data.Finished) {
        ProcessPastDueGameEvent( data );
      } else {
        data.UsedFiles = files ?? new List<ManifestFile>();
        if (!GameEvents.Contains( data )) {
          GameEvents.Add( data );
        }
      }
    }

    /// <summary>
    /// Sorts exclusive events to the front, then walks the list backwards. The backward walk keeps
    /// indexes valid when past-due events are removed. It also means non-exclusive events are
    /// examined before exclusive ones, which affects CheckExclusive. List.Sort is not stable, so
    /// events with the same Exclusive value may change order.
    /// </summary>
    public void ComputeEventsAvailability() {
      GameEvents.Sort( ( g1, g2 ) => {
        if (g1.GameEvent.Exclusive != g2.GameEvent.Exclusive) {
          return g1.GameEvent.Exclusive ? -1 : 1;
        }
        return 0;
      } );
      
      for (int i = GameEvents.Count - 1; i >= 0; i--) {
        var gameEvent = GameEvents[i];

        if (CheckPastDue( gameEvent )) {
          RemoveGameEvent( gameEvent, true, i );
          ProcessPastDueGameEvent( gameEvent );
          continue;
        }

        // NotAvailable events are checked again on every call, because time, version or segment
        // may have changed.
        var participateNotDefined = gameEvent.Participation == ParticipationEnum.NotAvailable || gameEvent.Participation == ParticipationEnum.NotDefined;
        if (participateNotDefined) {
          UpdateParticipation( gameEvent );
        }

        if (gameEvent.Participation == ParticipationEnum.Participate) {
          // Events already participating from earlier are processed with isNew false. Their files,
          // mutations and auto-enroll event are applied again, but analytics and the enroll API
          // call are not repeated.
          ProcessActiveGameEvent( gameEvent, participateNotDefined );
        }
      }

      WriteTrait();
      
      Save();
    }
    
    /// <summary>
    /// Matches a loaded config to its saved record by id, creating the record if missing, and
    /// refreshes the runtime fields. Example: a record with GameEventUpdateTime 10:00 and a config
    /// updated at 11:00 takes 11:00. A participant then gets IsUpdated set, and a decliner is reset
    /// to NotAvailable for a new roll.
    /// </summary>
    private GameEventData GetData( GameEvent gameEvent ) {
      var data = State.Participations.Find( x => x.GameEventId == gameEvent.Id );
      if (data != null) {
        if (data.Participation == ParticipationEnum.NotParticipate && data.GameEventUpdateTime < gameEvent.UpdatedAt) {
          data.Participation = ParticipationEnum.NotAvailable;
        }
        
        data.GameEvent = gameEvent;
        data.StringId = gameEvent.Id.ToString();

        if (data.GameEventUpdateTime < gameEvent.UpdatedAt) {
          data.GameEventUpdateTime = gameEvent.UpdatedAt;
          if (data.Participation == ParticipationEnum.Participate) {
            data.IsUpdated = true;
          }
        }
      } else {
        data = new GameEventData( gameEvent );
        State.Participations.Add( data );
      }

      return data;
    }

    /// <summary>
    /// Decides participation for an undecided event, returning true only when a decision was made
    /// in this call. A failed start-date, version, segment, exclusivity or custom check marks the
    /// event NotAvailable, so a later call tries again.
    /// </summary>
    private bool UpdateParticipation( GameEventData eventData ) {
      if (!CheckAvailable( eventData )) {
        return false;
      }

      if (eventData.Participation == ParticipationEnum.Participate || eventData.Participation == ParticipationEnum.NotParticipate) {
        return false;
      }

      // An exception thrown by the custom check is logged and treated as a pass.
      var participationAdditionalChecking = TGConfig.GameEventAvailabilityCustomChecking;
      if (participationAdditionalChecking != null) {
        try {
          if (participationAdditionalChecking( new TGGameEvent( eventData, this, fileStorageController ) )) {
            ConfigDebug.Log( "GameEventsManager:: Participate in event \"{0}\" ({1}) is possible (TGConfig.GameEventParticipationAdditionalChecking result).", 
              eventData.GameEvent.Name, eventData.StringId );
          } else {
            eventData.Participation = ParticipationEnum.NotAvailable;
            ConfigDebug.Log( "GameEventsManager:: Participate in event \"{0}\" ({1}) is not possible (TGConfig.GameEventParticipationAdditionalChecking result).", 
              eventData.GameEvent.Name, eventData.StringId );
            return false;
          }
        }
        catch (Exception e) {
          ConfigDebug.LogError( "GameEventsManager:: GameEventAvailabilityCustomChecking for event \"{0}\" ({1}) has an error! {2}", 
            eventData.GameEvent.Name, eventData.StringId, e.ToString() );
        }
      }

      eventData.GameEventUpdateTime = eventData.GameEvent.UpdatedAt;
      
      // Enrollment is a random roll against Exposure: with Exposure 0.3, a roll of 0.25 enrolls
      // and 0.4 declines. A decline is stored as NotParticipate. It is rolled again only after
      // GetData sees a newer UpdatedAt or CheckUpdates reloads the bundle.
      if (RandomUtils.Float() < eventData.GameEvent.Exposure) {
        eventData.Participation = ParticipationEnum.Participate;
        eventData.ParticipationStartTime = IndependentClock.ReliableNow;
        ConfigDebug.Log( "GameEventsManager:: Participate in event \"{0}\" ({1}).", eventData.GameEvent.Name, eventData.StringId );
      }
      else {
        eventData.Participation = ParticipationEnum.NotParticipate;
        ConfigDebug.Log( "GameEventsManager:: Not participate in event \"{0}\" ({1}).", eventData.GameEvent.Name, eventData.StringId );
      }

      return true;
    }

    /// <summary>
    /// Returns true when the event should leave the active list. The call sets Finished as a side
    /// effect, except in the deleted-from-server case.
    /// </summary>
    private bool CheckPastDue( GameEventData data ) {
      if (data.IsDeletedFromServer) {
        ConfigDebug.Log( "GameEventsManager:: Event \"{0}\" ({1}) is deleted from server!", data.GameEvent.Name, data.StringId );
        return true;
      }
      
      // For a participant with a fixed duration, only the personal deadline counts and EndDate is
      // not checked. Example: a start of 12:00 with Duration 3600 expires once the clock passes
      // 13:00.
      if (data.Participation == ParticipationEnum.Participate && data.GameEvent.UseDuration) {
        var finishTime = data.ParticipationStartTime + TimeSpan.FromSeconds( data.GameEvent.Duration );
        var currTime = IndependentClock.ReliableNow;
        if (currTime > finishTime) {
          ConfigDebug.Log( "GameEventsManager:: Event \"{0}\" ({1}) is past due ({2} >= {3})!", data.GameEvent.Name, data.StringId, currTime.ToString( CultureInfo.InvariantCulture ),
            finishTime.ToString( CultureInfo.InvariantCulture ) );
          data.Finished = true;
          return true;
        }
        return false;
      }
      
      // Otherwise the global end date decides, compared in device local time or in UTC depending
      // on UseDeviceTime. Reaching the end time exactly already counts as past due.
      DateTime currentTime, endDate;
      if (data.GameEvent.UseDeviceTime) {
        currentTime = IndependentClock.ReliableNow;
        endDate = data.GameEvent.EndDate;
      }
      else {
        currentTime = IndependentClock.ReliableUtcNow;
        endDate = data.GameEvent.EndDate.ToUniversalTime();
      }

      var pastDue = currentTime >= endDate;
      if (pastDue)  {
        ConfigDebug.Log( "GameEventsManager:: Event \"{0}\" ({1}) is past due ({2} <= {3})!", data.GameEvent.Name, data.StringId, endDate.ToString( CultureInfo.InvariantCulture ),
          currentTime.ToString( CultureInfo.InvariantCulture ) );
        data.Finished = true;
      }
      return pastDue;
    }

    /// <summary>
    /// Past-due events are rejected, and decided events pass with no further checks. Undecided ones
    /// must pass start date, minimum version, target segment and exclusivity, in that order.
    /// </summary>
    private bool CheckAvailable( GameEventData data ) {
      if (CheckPastDue( data )) {
        ConfigDebug.LogWarning( "GameEventsManager:: Trying to update past due game event \"{0}\" ({1})!", data.GameEvent.Name, data.StringId );
        return false;
      }
      
      var participateNotDefined = data.Participation == ParticipationEnum.NotAvailable || data.Participation == ParticipationEnum.NotDefined;
      if (participateNotDefined) {
        //Check start time
        DateTime currentTime, startDate;
        if (data.GameEvent.UseDeviceTime) {
          currentTime = IndependentClock.ReliableNow;
          startDate = data.GameEvent.StartDate;
        }
        else {
          currentTime = IndependentClock.ReliableUtcNow;
          startDate = data.GameEvent.StartDate.ToUniversalTime();
        }

        var startTimeCorrectly = currentTime >= startDate;
        if (!startTimeCorrectly) {
          data.Participation = ParticipationEnum.NotAvailable;
          ConfigDebug.Log( "GameEventsManager:: Event \"{0}\" ({1}) not available yet. The start date ({2}) has not yet come ({3}).", data.GameEvent.Name,
            data.StringId, startDate.ToString( CultureInfo.InvariantCulture ), currentTime.ToString( CultureInfo.InvariantCulture ) );
          return false;
        }
        //Check version
        Version gameEventVersion = new Version( "0.0.0" );
        // A MinVersion that does not parse is logged and treated as 0.0.0.
        try {
          gameEventVersion = new Version( data.GameEvent.MinVersion );
        } catch (Exception ex) {
          ConfigDebug.LogWarning( "GameEventsManager:: Event \"{0}\" ({1}) has invalid version \"{2}\". {3}", data.GameEvent.Name, data.StringId, data.GameEvent.MinVersion, ex.Message );
        }
        var versionCorrectly = gameEventVersion <= applicationVersion;
        if (!versionCorrectly) {
          data.Participation = ParticipationEnum.NotAvailable;
          ConfigDebug.Log( "GameEventsManager:: Event \"{0}\" ({1})  not available yet. Current game version ({2}) is less then needed ({3}).", data.GameEvent.Name, data.StringId, applicationVersion.ToString(), gameEventVersion.ToString() );
          return false;
        }
        //Check segment
        if (data.GameEvent.TargetSegment != null) {
          // Evaluated through the caching executor.
          var segmentResult = expressionExecutor.EvaluatePredicateExpression( data.GameEvent.TargetSegment );
          if (!segmentResult) {
            data.Participation = ParticipationEnum.NotAvailable;
            ConfigDebug.Log( "GameEventsManager::Event \"{0}\" ({1})  has false target segment condition.", data.GameEvent.Name, data.StringId );
            return false;
          }
        }
        //Check exclusive
        if (!CheckExclusive( data.GameEvent )) {
          data.Participation = ParticipationEnum.NotAvailable;
          ConfigDebug.Log( "GameEventsManager:: Event \"{0}\" ({1}) not available yet. {2}", data.GameEvent.Name, data.StringId, data.GameEvent.Exclusive ? "This is exclusive game event, but some events already activated." : "Some exclusive game event is activate." );
          return false;
        }
      }
      return true;
    }
    
    /// <summary>
    /// An exclusive event needs no participating event in GameEvents; a normal event is blocked
    /// only by a participating exclusive one. Only entries in GameEvents are considered.
    /// </summary>
    private bool CheckExclusive( GameEvent gameEvent ) {
      if (gameEvent.Exclusive) {
        return !GameEvents.Exists( d => d.Participation == ParticipationEnum.Participate );
      }

      return !GameEvents.Exists( d => d.GameEvent.Exclusive && d.Participation == ParticipationEnum.Participate );
    }

    /// <summary>
    /// Replaces the current folder for this id with its saved old copy. Returns true only when that
    /// copy existed, meaning there is an earlier version to load; without one, the event folder is
    /// simply gone.
    /// </summary>
    private bool UndoApplyingItem( long itemId ) {
      var itemName = itemId.ToString();
      var itemCurr = StringUtils.CombinePath( TGFilesPaths.Bundles.Current.EventsFolder, itemName );
      var itemOld = StringUtils.CombinePath( TGFilesPaths.Bundles.Old.EventsFolder, itemName );

      FileUtils.DirectoryDelete( itemCurr );
      if (Directory.Exists( itemOld )) {
        FileUtils.DirectoryMove( itemOld, itemCurr, true );
        return true;
      }
      return false;
    }

    /// <summary>
    /// Fetches "events/events.json", calling itself again on an empty result, a parse failure or a
    /// download error. It then prunes stale preparing folders, picks which bundles to load and
    /// flags events missing from the list. Finally it drops past-due events the server no longer
    /// lists.
    /// </summary>
    private void LoadRemote( Action<long> onLoadingComplete ) {
      downloadIsProcessing = true;
      // Every call, retries included, increments the counter; from the fourth call on, nothing is
      // downloaded.
      if (++configLoadAttempt > 3) {
        ConfigDebug.LogWarning( "GameEventsController:: Config file of events not loaded 3 time in a row. Loading stopped." );
        downloadIsProcessing = false;
        return;
      }
      
      fileStorageController.FileDownloader.DownloadString( "events/events.json", null, result => {
        if (string.IsNullOrEmpty( result )) {
          LoadRemote( onLoadingComplete );
          return;
        }

        List<GameEventDescription> descriptions;
        try {
          descriptions = BaseSingleton<JsonDotNetSerializer>.Instance.Deserialize<List<GameEventDescription>>( result );
        }
        catch (Exception exception) {
          ConfigDebug.LogWarning( "GameEventsController:: Parsing of config file of events failed with error \"{0}\".", exception.Message );
          LoadRemote( onLoadingComplete );
          return;
        }

        // Preparing folders for ids absent from the server list are deleted.
        if (Directory.Exists( TGFilesPaths.Bundles.Preparing.EventsFolder )) {
          var indexesOnLocal = Directory.GetDirectories( TGFilesPaths.Bundles.Preparing.EventsFolder );
          foreach (var folder in indexesOnLocal) {
            int bundleNewState; 
            var bundleId = Path.GetFileName( folder );
            if (int.TryParse( bundleId, out bundleNewState )) {
              if (!descriptions.Exists( x => x.Id == bundleNewState )) {
                FileUtils.DirectoryDelete( folder );
              }
            } 
          }
        }

        // Records whether any deletion flag changed, so the state is saved only in that case.
        bool folderDeleted = false;
        var itemsToLoad = new List<GameEventDescription>();
        foreach (var item in descriptions) {
          var descriptionCopy = item;
          // An event listed again after being flagged as deleted gets the flag cleared.
          var participation = State.Participations.Find( p => p.GameEventId == descriptionCopy.Id );
          if (participation?.IsDeletedFromServer == true) {
            participation.IsDeletedFromServer = false;
            folderDeleted = true;
          }
          
          // Events whose end has already passed in UTC are not downloaded.
          if (IndependentClock.ReliableUtcNow >= descriptionCopy.EndsAt.ToUniversalTime()) continue;

          var gameEventData = GameEvents.Find( g => g.GameEventId == descriptionCopy.Id );
          if (gameEventData != null) {
            // A loaded event is fetched again only when the server copy is newer. Events not yet
            // loaded are fetched unless a finished participation record exists for them.
            if (gameEventData.GameEvent.UpdatedAt.ToUniversalTime() < descriptionCopy.UpdatedAt.ToUniversalTime()) {
              itemsToLoad.Add( descriptionCopy );
            }
          }
          else {
            var gameEventParticipation = State.Participations.Find( p => p.GameEventId == descriptionCopy.Id );
            if (gameEventParticipation != null) {
              if (!gameEventParticipation.Finished) {
                itemsToLoad.Add( descriptionCopy );
              }
            }
            else {
              itemsToLoad.Add( descriptionCopy );
            }
          }
        }

        // Loaded events absent from the list are flagged. The next ComputeEventsAvailability
        // retires them through CheckPastDue, and the next load deletes their files. Each entry has
        // a record because GetData created one.
        foreach (var item in GameEvents) {
          var item1 = item;
          var description = descriptions.Exists( x => x.Id == item1.GameEventId );
          if (description) {
            continue;
          }
          
          State.Participations.Find( x => x.GameEventId == item1.GameEventId ).IsDeletedFromServer = true;
          folderDeleted = true;
        }
        if (folderDeleted) {
          Save();
        }

        // When nothing is to be loaded, the flag is cleared here; otherwise the bundle loaders
        // clear it once all of them report.
        if (itemsToLoad.Count != 0) {
          LoadRemote( itemsToLoad, onLoadingComplete );
        }
        else {
          ConfigDebug.Log( "GameEventsController:: There are no new game events" );
          downloadIsProcessing = false;
        }

        // Past-due events still on the server keep their files; the others lose their files, cache
        // entries and list entry. Walking backwards keeps indexes valid during RemoveAt.
        for (var i = PastDueEvents.Count - 1; i >= 0; i--) {
            var pastDue = PastDueEvents[i];
            var due = pastDue;

            if (descriptions.Exists( x => x.Id == due.GameEventId )) {
              continue;
            }

            ResetExpressionsCache( pastDue.GameEvent );
            RemoveFilesForGameEvent( pastDue.GameEventId );
            PastDueEvents.RemoveAt( i );
        }
      }, exception => {
        LoadRemote( onLoadingComplete );
      } );
    }

    /// <summary>
    /// Drops the storage reference for the event and deletes its current and old folders.
    /// </summary>
    private void RemoveFilesForGameEvent( int id ) {
      fileStorageController.RemoveReference( new ReferenceFile( FileSource.Event, id ) );

      var itemName = id.ToString();
      var itemCurr = StringUtils.CombinePath( TGFilesPaths.Bundles.Current.EventsFolder, itemName );
      var itemPrev = StringUtils.CombinePath( TGFilesPaths.Bundles.Old.EventsFolder, itemName );

      FileUtils.DirectoryDelete( itemCurr );
      FileUtils.DirectoryDelete( itemPrev );
    }

    /// <summary>
    /// Starts one BundleLoader per description under "events/&lt;id&gt;". A shared countdown clears
    /// downloadIsProcessing once every loader has raised OnAny.
    /// </summary>
    private void LoadRemote( List<GameEventDescription> itemsToLoad, Action<long> onLoadingComplete ) {
      var itemsCount = itemsToLoad.Count;
      Action onItemLoading = () => {
        if (--itemsCount == 0) {
          downloadIsProcessing = false;
        }
      };

      for (int i = 0; i < itemsToLoad.Count; i++) {
        // Declared inside the loop, so each handler captures its own description rather than
        // sharing the loop index.
        var item = itemsToLoad[i];
        string remotePath = "events/" + item.Id;
      
        var loader = new BundleLoader( remotePath, remotePath, fileStorageController, settings.AppIdString, 3 );
        loader.OnSuccess += update => {
          ConfigDebug.Log( "GameEventsController:: TGBundle events id \"{0}\" SUCCESS!{1}", item.Id.ToString(), update ? string.Empty : " (skipped)" );
          // Only a loader that reports an update records the id; a skipped bundle leaves
          // DownloadedEvents unchanged.
          if (update) {
            onLoadingComplete( item.Id );
          }
        };
        loader.OnAny += onItemLoading;
        
        loader.Start();
      }
    }

    /// <summary>
    /// Manual participation switch. Ids not in GameEvents, and repeats of the current choice, do
    /// nothing.
    /// </summary>
    public void ChangeParticipation( int gameEventId, bool participation ) {
      var gameEventData = GameEvents.Find( e => e.GameEvent.Id == gameEventId );
      if (gameEventData == null) return;

      if (gameEventData.Participation == ParticipationEnum.NotParticipate && !participation) {
        return;
      }
      
      if (gameEventData.Participation == ParticipationEnum.Participate && participation) {
        return;
      }

      gameEventData.Participation = participation ? ParticipationEnum.Participate : ParticipationEnum.NotParticipate;
      if (participation) {
        // Only joining resets the start time, which also restarts a fixed-duration deadline;
        // declining keeps the old value.
        gameEventData.ParticipationStartTime = IndependentClock.ReliableNow;
      }
      Save();

      //Apply existing participation logic
      if (participation) {
        // Joining sets references to the event's files, as ProcessActiveGameEvent does.
        var fullGameEventPath = StringUtils.CombinePath( TGFilesPaths.Bundles.Current.EventsFolder, gameEventData.GameEvent.Id.ToString() );
        var reference = new ReferenceFile( FileSource.Event, gameEventData.GameEvent.Id );
        fileStorageController.SetReference( gameEventData.UsedFiles, reference, fullGameEventPath );
      }
    }

    /// <summary>
    /// A target-segment change re-runs availability only while auto-enrolling and only for
    /// undecided events. A mutation-segment change re-evaluates mutations only for events that
    /// allow dynamic mutations.
    /// </summary>
    public void InvalidSegment( int eventId, bool isTargetSegment, ConfigMutation mutation, ConfigMutationSegment segment ) {
      if (isTargetSegment) {
        //Need recalculate participation
        if (autoEnrolling) {
          RecalculateAvailability( eventId, true );
        }
      }
      else {
        //Recalculate mutations
        var gameEventData = GameEvents.Find( e => e.GameEvent.Id == eventId );
        if (gameEventData != null && gameEventData.GameEvent.AllowDynamicMutations) {
          RecalculateMutations( gameEventData.GameEvent );
        }
      }
    }

    private bool RecalculateAvailability( int eventId, bool save = false ) {
      var gameEventData = GameEvents.Find( e => e.GameEvent.Id == eventId );
      if (gameEventData == null) return false;

      // Events already decided as Participate or NotParticipate are left unchanged and return
      // false.
      if (gameEventData.Participation == ParticipationEnum.Participate || gameEventData.Participation == ParticipationEnum.NotParticipate) {
        return false;
      }

      return RecalculateAvailability( gameEventData, save );
    }

    /// <summary>
    /// Evaluates every mutation segment formula now and activates or deactivates each segment to
    /// match.
    /// </summary>
    private void RecalculateMutations( GameEvent gameEvent ) {
      MeasureController.MeasureStart( "RecalculateMutations()" );
      foreach (var mutation in gameEvent.Mutations) {
        foreach (var segment in mutation.Segments) {
          var newValue = expressionExecutor.EvaluatePredicateExpression( segment.Formula );
          gameEvent.ActivateMutationSegment( mutation, segment, newValue );
        }
      }
      MeasureController.MeasureEnd( "RecalculateMutations()" );
    }

    private void ProcessPastDueGameEvent( GameEventData data ) {
      // Participants whose mutations were not applied in this session get them applied before the
      // event is listed as past due.
      if (!data.MutationsCalculated && data.Participation == ParticipationEnum.Participate) {
        ApplyMutations( data );
      }

      PastDueEvents.Add( data );
    }

    /// <summary>
    /// Sets references to the event's files, applies mutations and raises OnGameEventAutoEnroll. A
    /// newly enrolled event also reports its start to analytics and calls the enroll API. An
    /// existing one calls the update API after a config update. Exceptions from the API calls are
    /// swallowed.
    /// </summary>
    private void ProcessActiveGameEvent( GameEventData data, bool isNew ) {
      var fullGameEventPath = StringUtils.CombinePath( TGFilesPaths.Bundles.Current.EventsFolder, data.GameEvent.Id.ToString() );
      var reference = new ReferenceFile( FileSource.Event, data.GameEvent.Id );
      fileStorageController.SetReference( data.UsedFiles, reference, fullGameEventPath );
      
      ApplyMutations( data );

      OnGameEventAutoEnroll?.Invoke( data );
      
      if (isNew) {
        // The end time is the personal deadline for fixed-duration events, and the global EndDate
        // otherwise.
        var endTime = data.GameEvent.UseDuration ? data.ParticipationStartTime + TimeSpan.FromSeconds( data.GameEvent.Duration ) : data.GameEvent.EndDate;
        systemAnalytics.SendGameEventStart( data.GameEventId, endTime );
        
        try {
          apiMethodEventEnrollDelegate.Invoke( new TGGameEvent( data, this, fileStorageController ) );
        } catch (Exception) { }
      } else if (data.IsUpdated) {
        try {
          apiMethodEventUpdatedDelegate.Invoke( new TGGameEvent( data, this, fileStorageController ) );
        } catch (Exception) { }
        // Cleared so the update callback fires once per config update.
        data.IsUpdated = false;
      }
    }

    /// <summary>
    /// Dynamic events are re-evaluated on every call. Static ones are evaluated once, and the
    /// indexes of true segments are stored in CachedMutationResults; later calls replay them
    /// without evaluating. Example: segments A, B and C with only B true store [1]; a replay
    /// activates B and deactivates A and C.
    /// </summary>
    private void ApplyMutations( GameEventData data ) {
      if (data.GameEvent.AllowDynamicMutations) {
        RecalculateMutations( data.GameEvent );
      }
      else if (data.CachedMutationResults == null) {
        data.CachedMutationResults = new List<MutationResult>();
        //We need to save evaluations results before clearing cache
        foreach (var mutation in data.GameEvent.Mutations) {
          var mutationResult = new MutationResult( mutation.Id );
          for (int i = 0; i < mutation.Segments.Count; i++) {
            var segment = mutation.Segments[i];
            var newValue = expressionExecutor.EvaluatePredicateExpression( segment.Formula );
            data.GameEvent.ActivateMutationSegment( mutation, segment, newValue );
            if (newValue) {
              mutationResult.ActiveSegments.Add( i );
            }
          }
          data.CachedMutationResults.Add( mutationResult );
        }
      }
      else {
        // Mutations with no cached entry are left as they are.
        foreach (var mutation in data.GameEvent.Mutations) {
          //Recalculate all mutations for this game event earlier saved
          var mutationResult = data.CachedMutationResults.Find( m => m.MutationId == mutation.Id );
          if (mutationResult == null) {
            //Mutation not exists
            continue;
          }

          for (int i = 0; i < mutation.Segments.Count; i++) {
            var newValue = mutationResult.ActiveSegments.Exists( s => i == s );
            data.GameEvent.ActivateMutationSegment( mutation, mutation.Segments[i], newValue );
          }
        }
      }

      // Only ProcessPastDueGameEvent reads this flag; it is runtime-only, so it is false again
      // after a restart.
      data.MutationsCalculated = true;
    }

    /// <summary>
    /// Returns true when UpdateParticipation made a decision; an event that was not participating
    /// before is processed as new.
    /// </summary>
    private bool RecalculateAvailability( GameEventData data, bool save = false ) {
      var oldParticipation = data.Participation;
      if (UpdateParticipation( data )) {
        if (data.Participation == ParticipationEnum.Participate) {
          ProcessActiveGameEvent( data, oldParticipation != ParticipationEnum.Participate );
        }

        if (save) {
          Save();
        }

        return true;
      }

      return false;
    }

    /// <summary>
    /// Marks the event finished and fires the closed API event only for participants. It then moves
    /// the event to PastDueEvents and saves.
    /// </summary>
    public void FinishGameEvent( int id ) {
      var gameEventIndex = GameEvents.FindIndex( g => g.GameEventId == id );
      if (gameEventIndex == -1) {
        ConfigDebug.LogWarning( "GameEventsController:: Can't find game event with id \"{0}\".", id.ToString() );
        return;
      }

      var gameEvent = GameEvents[gameEventIndex];
      gameEvent.Finished = true;

      RemoveGameEvent( gameEvent, gameEvent.Participation == ParticipationEnum.Participate, gameEventIndex );
      ProcessPastDueGameEvent( gameEvent );
      Save();
    }


    /// <summary>
    /// Clears cached results for the target segment and for every mutation segment formula of the
    /// event.
    /// </summary>
    private void ResetExpressionsCache( GameEvent gameEvent ) {
      if (gameEvent.TargetSegment != null) {
        expressionExecutor.ClearCachedExpression( gameEvent.TargetSegment );
      }
      
      foreach (var mutation in gameEvent.Mutations) {
        foreach (var segment in mutation.Segments) {
          expressionExecutor.ClearCachedExpression( segment.Formula );
        }
      }
    }

    /// <summary>
    /// Removes a past-due event together with its files and cached expressions; an unknown id only
    /// logs a warning.
    /// </summary>
    public void RemovePastDueGameEvent( int id ) {
      var oldId = PastDueEvents.FindIndex( g => g.GameEventId == id );
      if (oldId == -1) {
        ConfigDebug.LogWarning( "GameEventsController:: Can't find past due game event with id \"{0}\".", id.ToString() );
        return;
      }
      
      var gameEvent = PastDueEvents[oldId];
      PastDueEvents.RemoveAt( oldId );
      RemoveFilesForGameEvent( gameEvent.GameEventId );
      ResetExpressionsCache( gameEvent.GameEvent );
    }
  }
}
