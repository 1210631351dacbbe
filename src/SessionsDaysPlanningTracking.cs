/*
 * Keeps per-player play counters and timestamps in a dictionary of string values, loaded from and
 * saved to a plist file in the app's persistent data folder. Init has to run first: it loads the
 * file or builds defaults, counts a new day or session against the stored last-action time, and
 * raises the flags for the send-lives, messages, incentive-offer and seasonal dialogs. It then
 * stamps the current time and writes the file. The getters and setters share that one dictionary,
 * storing numbers as strings, and most setters write to disk only when asked. On awake it
 * subscribes to two map messages so that a pending incentive offer is queued as a dialog flow
 * operation.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using PlistCS;
using UnityEngine;


public class SessionsDaysPlanningTracking : MonoSingleton<SessionsDaysPlanningTracking>
{
    /// <summary>
    /// Init and RefreshSeasonalEventState only ever set these flags to true; of them, only
    /// showIncentiveOfferDialogue is cleared here, by ShowAnnouncement.
    /// </summary>
    public bool showMessagesDialogue;
    public bool showSendLivesDialogue;
    public bool showIncentiveOfferDialogue;
    public bool showSEDialogue;

    /// <summary>
    /// Keys into the tracking dictionary; each value is a decimal string except
    /// GAMES_PLAYED_BY_LEVEL, which holds a list of one-entry dictionaries keyed by level id.
    /// </summary>
    public const string GAMES_PLAYED = "games_played";
    public const string SESSIONS_PLAYED = "sessions_played";
    public const string DAYS_PLAYED = "days_played";
    public const string DAYS_AWAY = "days_away";
    public const string GAMES_PLAYED_BY_LEVEL = "games_played_by_level";
    public const string LAST_ACTION_TIME = "last_action_time";
    public const string LAST_VERSION_CHECK_TIME = "last_version_check_time";
    public const string LAST_SEND_LIVES_TIME = "last_send_lives_time";
    public const string CHERRY_TREE_UNLOCK_GAMES_PLAYED_COUNT = "cherry_tree_unlock_games_played_count";
    public const string LAST_PURCHASE_TIME = "last_purchase_time";
    public const string INCENTIVE_OFFER_TIME = "incentive_offer_time";
    public const string INCENTIVE_CLAIM_TIME = "incentive_claim_time";

    /// <summary>
    /// Static, so it reports whether any instance has finished Init; it is set at the very end of
    /// Init.
    /// </summary>
    public static bool IsInitialized = false;

    /// <summary>
    /// The whole tracking state; it is null until Init loads or creates it, which is why several
    /// accessors check for null.
    /// </summary>
    Dictionary<string, object> data;



    // Use this for initialization
    public void Init(bool isSoftInit, bool force = false)
    {
        // Set only when no file was found, so a first launch still counts as a session even though
        // the missing last-action time reads as now.
        bool fileDoesNotExist = false;

        // Loading happens once unless force is set; later calls still run the day, session and
        // event checks below against the in-memory data.
        if( data == null || force )
        {
            if( File.Exists( GetFilePath() ) )
            {
                try
                {
                    data = ( Dictionary<string, object> )Plist.readPlist( GetFilePath() );
                }
                catch( Exception e )
                {
                    // If reading or the cast fails, data keeps its previous value; only when that
                    // value is null are defaults used below.
                    Debug.LogError( "SessionsDaysPlanningTracking.Init readPlist failed: " + e );
                }

                if( data == null )
                {
                    data = CreateDefaultData();
                }
            }
            else
            {
                data = CreateDefaultData();
                fileDoesNotExist = true;
            }
        }

        // With no stored time this returns now, so a fresh install sees the same day and a gap of
        // zero.
        int lastActionTime = GetLastActionTime();
        int currentTime = Utility.TimeUnixCurrent();

        DateTime lastActionDate = GetTmStruct( lastActionTime );
        DateTime currentDate = GetTmStruct( currentTime );

        bool isNewDay = false;

        Log.Message( String.Format( "lastActionDate.DayOfYear {0}. currentDate.DayOfYear {1}. lastActionDate.Year {2}. currentDate.Year {3}", lastActionDate.DayOfYear, currentDate.DayOfYear, lastActionDate.Year, currentDate.Year ) );
        // Compares calendar dates, not 24-hour spans: a last action at 23:50 and a launch at 00:10
        // the next day count as a new day.
        if( lastActionDate.DayOfYear != currentDate.DayOfYear || lastActionDate.Year != currentDate.Year ) // new day
        {
            IncreaseTrackingValue( DAYS_PLAYED, false );

            if( MonoSingleton<CharmKingRequestWrapper>.Instance != null )
            {
                MonoSingleton<CharmKingRequestWrapper>.Instance.ClearExcludeLists();
            }
            else
            {
                Log.Warning( "SessionsDaysPlanningTracking Init() CharmKingRequestWrapper.Instance==null" );
            }

            // Whole days between the two visits, not counting either visit: a last action on day
            // 100 and now day 103 of the same year gives 3, stored as 2, and consecutive days give
            // 0.
            int daysAwayCount = 0;
            daysAwayCount += ( currentDate.Year - lastActionDate.Year ) * 365;
            daysAwayCount += currentDate.DayOfYear - lastActionDate.DayOfYear;
            if( daysAwayCount > 0 )
            {
                daysAwayCount--;
            }

            // The key is only overwritten when it already exists; defaults include it, but a
            // loaded file without it keeps none and GetDaysAwayCount returns 0.
            if( data.ContainsKey( DAYS_AWAY ) )
            {
                data[DAYS_AWAY] = daysAwayCount.ToString();
            }

            isNewDay = true;

            Log.Message( "SessionsDaysPlanningTracking.Instance.showSendLivesDialogue set to true in SDPT Init." );
            showSendLivesDialogue = true;
        }

        // Quick relaunches within 3600 of the last action stay in the same session; only a longer
        // gap, or a first launch, adds one.
        if( fileDoesNotExist || currentTime - lastActionTime > 3600 ) // 1 hour
        {
            IncreaseTrackingValue( SESSIONS_PLAYED, false );
        }

        // A missing key reads as 0, so the time is stamped on the first run; passing false leaves
        // the write to the save at the end of Init.
        int lastVersionCheckTime = GetLastVersionCheckTime();
        if( currentTime - lastVersionCheckTime > 6 * 3600 ) // 6 hours
        {
            SetLastVersionCheckTime( false );
        }


        // The offer dialog is flagged only while an offer time is set, no claim is recorded, and
        // now lies strictly inside the three-day window after the offer. Example: offer at T, now
        // T plus 2 days and no claim gives true; at T plus 3 days or later the flag stays false.
        int incentiveClaimTime = GetIncentiveClaimTime();
        int incentiveOfferTime = GetIncentiveOfferTime();
        int incentiveClaimDeadline = incentiveOfferTime + ( 3 * 24 * 3600 ); //3days
        if( incentiveClaimTime == 0 && incentiveOfferTime != 0 && currentTime > incentiveOfferTime && currentTime < incentiveClaimDeadline )
        {
            showIncentiveOfferDialogue = true;
        }

        showMessagesDialogue = true;

        //seasonal event
        if( CheckSeasonalEvent( currentTime ) )
        {
            // Inside the event window, the event dialog is raised when ApiManager reports false
            // for this event id, and on a new day the event flags are raised again even if it was
            // already seen.
            ActivateCurrentSeasonalEvent();
            bool seDialogueState = MonoSingleton<ApiManager>.Instance.GetSEDialogueState( MonoSingleton<SEM>.Instance.GetEventId() );
            if( !seDialogueState )
            {
                showSEDialogue = true;
                MonoSingleton<SEM>.Instance.showEventFlag = true;
                MonoSingleton<SEM>.Instance.sendDialogueViewEvent = true;
            }
            if( isNewDay )
            {
                MonoSingleton<SEM>.Instance.showEventFlag = true;
                MonoSingleton<SEM>.Instance.sendDialogueViewEvent = true;
            }
            int seEndMilliseconds = Utility.TimeUnix( GetSeasonalEventEndDate() );
            int leftMilliseconds = seEndMilliseconds - currentTime;
            if( leftMilliseconds > 0 )
            {
            }
        }
        else
        { //not seasonal event now
            int seStartMilliseconds = Utility.TimeUnix( GetSeasonalEventStartDate() );
            int leftMilliseconds = seStartMilliseconds - currentTime + 5;
            if( leftMilliseconds > 0 )
            {
            }
        }

        // Runs last so that the day and session checks above compare against the previous visit;
        // true saves every change made during Init in one write.
        SetLastActionTime( true );

        IsInitialized = true;
    }

    /// <summary>
    /// DAYS_PLAYED starts at 1 because the first launch is itself a played day; Init does not count
    /// it again, since the missing last-action time reads as now.
    /// </summary>
    Dictionary<string, object> CreateDefaultData()
    {
        return
            new Dictionary<string, object>
            {
                {GAMES_PLAYED,"0"},
                {GAMES_PLAYED_BY_LEVEL,new List<object>()},
                {SESSIONS_PLAYED,"0"},
                {DAYS_PLAYED,"1"},
                {DAYS_AWAY,"0"}
            };
    }

    /// <summary>
    /// Reads through SafeGetInt, so a missing key starts from 0 and becomes "1". A non-numeric
    /// stored string, or a call before Init, throws into the catch, which only logs and leaves the
    /// value unchanged.
    /// </summary>
    public void IncreaseTrackingValue( string field, bool updateFileAfter )
    {
        try
        {
            int amount = SafeGetInt( field );
            amount++;
            data[field] = amount.ToString();
            if( updateFileAfter )
            {
                UpdateFile();
            }
        }
        catch( Exception e )
        {
            Debug.LogError( "SessionsDaysPlanningTracking.IncreaseTrackingValue failed: " + e );
        }
    }

    /// <summary>
    /// Guarded against null data, so calling it before Init does nothing.
    /// </summary>
    public void SetLastActionTime( bool updateFileAfter )
    {
        if( data != null )
        {
            data[LAST_ACTION_TIME] = Utility.TimeUnixCurrent().ToString();

            if( updateFileAfter )
            {
                UpdateFile();
            }
        }
    }

    /// <summary>
    /// Defaults to the current time when unset, so a missing stamp never looks like a long absence.
    /// </summary>
    public int GetLastActionTime()
    {
        return SafeGetInt( LAST_ACTION_TIME, Utility.TimeUnixCurrent() );
    }

    public void SetLastVersionCheckTime( bool updateFileAfter )
    {
        data[LAST_VERSION_CHECK_TIME] = Utility.TimeUnixCurrent().ToString();

        if( updateFileAfter )
        {
            UpdateFile();
        }
    }

    public int GetLastVersionCheckTime()
    {
        return SafeGetInt( LAST_VERSION_CHECK_TIME );
    }

    /// <summary>
    /// Writes the whole dictionary as an XML plist, replacing the file that Init reads.
    /// </summary>
    void UpdateFile()
    {
        Plist.writeXml( data, GetFilePath() );
    }

    public DateTime GetTmStruct( int time )
    {
        return Utility.TimeUnixToDateTime( time );
    }

    public int GetGamesPlayedCount()
    {
        return SafeGetInt( GAMES_PLAYED );
    }

    /// <summary>
    /// Takes the first list entry whose dictionary contains the level id and parses its string
    /// count; an unknown level gives 0. Every list entry must be a Dictionary&lt;string,
    /// object&gt;, or the cast in the predicate throws.
    /// </summary>
    public int GetGamesPlayedCountByLevel( int levelId )
    {
        string levelIdStr = levelId.ToString();
        List<object> gamesPlayedByLevelList = ( List<object> )data[GAMES_PLAYED_BY_LEVEL];
        Dictionary<string, object> levelPlayedGames = ( Dictionary<string, object> )gamesPlayedByLevelList.Find( o => ( ( Dictionary<string, object> )o ).ContainsKey( levelIdStr ) );
        int gamesPlayedCount = 0;
        if( levelPlayedGames != null )
        {
            gamesPlayedCount = int.Parse( ( string )levelPlayedGames[levelIdStr] );
        }

        return gamesPlayedCount;
    }

    /// <summary>
    /// Takes the level id as a string, while the getter takes an int, so callers must pass the same
    /// decimal form for keys to match. An unseen level gets its own one-entry dictionary appended
    /// to the list, and the file is written on every call.
    /// </summary>
    public void IncreaseGamesPlayedCountByLevel( string levelId )
    {
        List<object> gamesPlayedByLevelList = ( List<object> )data[GAMES_PLAYED_BY_LEVEL];
        Dictionary<string, object> levelPlayedGames = ( Dictionary<string, object> )gamesPlayedByLevelList.Find( o => ( ( Dictionary<string, object> )o ).ContainsKey( levelId ) );
        int gamesPlayedCount = 0;
        if( levelPlayedGames != null )
        {
            gamesPlayedCount = int.Parse( ( string )levelPlayedGames[levelId] );
        }
        else
        {
            levelPlayedGames = new Dictionary<string, object>();
            gamesPlayedByLevelList.Add( levelPlayedGames );
        }

        levelPlayedGames[levelId] = ( gamesPlayedCount + 1 ).ToString();

        UpdateFile();
    }

    public int GetSessionsPlayedCount()
    {
        return SafeGetInt( SESSIONS_PLAYED );
    }

    public int GetDaysPlayedCount()
    {
        return SafeGetInt( DAYS_PLAYED );
    }

    public int GetDaysAwayCount()
    {
        return SafeGetInt( DAYS_AWAY );
    }

    private DateTime DateTimeNow
    {
        get { return DateTime.Now; }
    }

    public void SetLastPurchaseTime( bool updateFileAfter )
    {
        data[LAST_PURCHASE_TIME] = Utility.TimeUnixCurrent().ToString();

        if( updateFileAfter )
        {
            UpdateFile();
        }
    }

    /// <summary>
    /// Returns 0 before Init instead of going through SafeGetInt's warning.
    /// </summary>
    public int GetLastPurchaseTime()
    {
        if( data != null )
        {
            return SafeGetInt( LAST_PURCHASE_TIME );
        }

        return 0;
    }

    /// <summary>
    /// Stores the time passed in rather than now; Init treats any nonzero value as an active offer.
    /// </summary>
    public void SetIncentiveOfferTime( int time, bool updateFileAfter )
    {
        data[INCENTIVE_OFFER_TIME] = time.ToString();

        if( updateFileAfter )
        {
            UpdateFile();
        }
    }

    public int GetIncentiveOfferTime()
    {
        return SafeGetInt( INCENTIVE_OFFER_TIME );
    }

    /// <summary>
    /// Zero marks no pending offer, which fails Init's offer check.
    /// </summary>
    public void ClearIncentiveOfferTime( bool updateFileAfter )
    {
        if( data != null )
        {
            data[INCENTIVE_OFFER_TIME] = "0";

            if( updateFileAfter )
            {
                UpdateFile();
            }
        }
    }

    public void SetIncentiveClaimTime( bool updateFileAfter )
    {
        data[INCENTIVE_CLAIM_TIME] = Utility.TimeUnixCurrent().ToString();
        if( updateFileAfter )
        {
            UpdateFile();
        }
    }

    public int GetIncentiveClaimTime()
    {
        return SafeGetInt( INCENTIVE_CLAIM_TIME );
    }

    #region Seasonal Events

    /// <summary>
    /// True only strictly between the two bounds. Both dates parse to midnight, so the end date's
    /// own day falls outside the window, and both are converted with Utility.TimeUnix to match the
    /// units of the timestamp.
    /// </summary>
    public bool CheckSeasonalEvent( int timestamp )
    {
        DateTime seStartDate = GetSeasonalEventStartDate();
        DateTime seEndDate = GetSeasonalEventEndDate();
        int seStartMilliseconds = Utility.TimeUnix( seStartDate );
        int seEndMilliseconds = Utility.TimeUnix( seEndDate );
        return timestamp > seStartMilliseconds && timestamp < seEndMilliseconds;
    }

    /// <summary>
    /// A fixed date string parsed as month-day-year with the invariant culture, giving midnight of
    /// that day.
    /// </summary>
    public DateTime GetSeasonalEventStartDate()
    {
        string startDateString = "08-01-2016";
        if( string.IsNullOrEmpty( startDateString ) )
        {
            return new DateTime( 0L );
        }
        else
        {
            return DateTime.ParseExact( startDateString, "MM-dd-yyyy", CultureInfo.InvariantCulture );
        }
    }

    public DateTime GetSeasonalEventEndDate()
    {
        string startDateString = "08-30-2016";
        if( string.IsNullOrEmpty( startDateString ) )
        {
            return new DateTime( 0L );
        }
        else
        {
            return DateTime.ParseExact( startDateString, "MM-dd-yyyy", CultureInfo.InvariantCulture );
        }
    }

    /// <summary>
    /// Runs the same in-window dialog checks as Init but without the new-day re-show, then
    /// activates the event.
    /// </summary>
    public void RefreshSeasonalEventState( float dt )
    {
        int currentTime = Utility.TimeUnixCurrent();

        if( CheckSeasonalEvent( currentTime ) )
        {
            bool seDialogueState = MonoSingleton<ApiManager>.Instance.GetSEDialogueState( MonoSingleton<SEM>.Instance.GetEventId() );
            if( !seDialogueState )
            {
                showSEDialogue = true;
                MonoSingleton<SEM>.Instance.showEventFlag = true;
                MonoSingleton<SEM>.Instance.sendDialogueViewEvent = true;
            }
            int seEndMilliseconds = Utility.TimeUnix( GetSeasonalEventEndDate() );
            int leftMilliseconds = seEndMilliseconds - currentTime;
            if( leftMilliseconds > 0 )
            {
            }
            ActivateCurrentSeasonalEvent();
        }
    }

    public void ActivateCurrentSeasonalEvent()
    {
    }

    public void DeactivateCurrentSeasonalEvent()
    {
    }

    #endregion

    /// <summary>
    /// Reads and writes share this one path; Unity's persistentDataPath survives app restarts.
    /// </summary>
    public static string GetFilePath()
    {
        return Application.persistentDataPath + "/" + "tracking_data.plist";
    }

    /// <summary>
    /// Values are stored as strings, so the stored object is cast to string and parsed; a
    /// non-string or non-numeric value throws to the caller. defaultValue applies only when the key
    /// is absent.
    /// </summary>
    int SafeGetInt( string key, int defaultValue = 0 )
    {
        if( data == null )
        {
            Log.Warning( "SessionsDaysPlanningTracking SafeGetInt() null was not so safe! returning default" );
            return 0;
        }

        if( string.IsNullOrEmpty( key ) )
        {
            Log.Warning( "SafeGetInt() was not so safe!  IsNullOrEmpty(key) returning default" );
            return 0;
        }

        return data.ContainsKey( key ) ? int.Parse( ( string )data[key] ) : defaultValue;
    }

    /// <summary>
    /// Both map scheduling messages go to the same handler, so the incentive dialog can be queued
    /// at app launch or after map progression.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();

        SharedCore.Messenger.AddListener( "MessengerEvents.MainMapStateSceduleDialogsForMapProgression", SceduleIncentiveOfferDialog );
        SharedCore.Messenger.AddListener( "MessengerEvents.MainMapStateSceduleDialogsForAppLaunch", SceduleIncentiveOfferDialog );
    }

    /// <summary>
    /// The flag is cleared only when ShowAnnouncement starts running, not when the operation is
    /// queued here.
    /// </summary>
    protected void SceduleIncentiveOfferDialog()
    {
        if( MonoSingleton<SessionsDaysPlanningTracking>.Instance.showIncentiveOfferDialogue )
        {
            Log.Message( "START: Continue ShowOpeningDialogsRoutine start step LapsedSpenderDialog" );
            var lapsedSpenderDialog = new CoroutineFlowOperation( ShowAnnouncement(), RegionManager.GetFlowPriority( MapFlowPriorityType.LapsedSpenderDialog ), "LapsedSpenderDialog Announcement", MonoSingleton<CharmKing>.Instance );
            SharedCore.Messenger.Broadcast<FlowOperationBase>( "MessengerEvents.MainMapStateAddOperation", lapsedSpenderDialog );
        }
    }

    /// <summary>
    /// Clears the flag before showing the dialog, then waits for it to close on a coroutine started
    /// on the CharmKing instance.
    /// </summary>
    IEnumerator ShowAnnouncement()
    {
        MonoSingleton<SessionsDaysPlanningTracking>.Instance.showIncentiveOfferDialogue = false;
        UIAssistant.main.ShowDialog( "LapsedSpenderDialog" );
        yield return MonoSingleton<CharmKing>.Instance.StartCoroutine( UIAssistant.WaitOpeningDialogClose( "LapsedSpenderDialog" ) );
    }
}
