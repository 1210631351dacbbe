/*
 * Keeps one saved progress record per tournament and builds rank-based reward tables and league
 * thresholds from the event config. It also drives the end-of-event recap. The constructor reads
 * the cutoff and enrollment settings, builds rewards through UpdateConfigValues and subscribes to
 * messenger events; RemoveAllListeners drops those messenger subscriptions when the event is
 * finished, closed or cleaned up. When a live event expires, ReactToEventFinished verifies the
 * clock against server time, then shows the recap at once or on the next return to the main map.
 * Past-due events take a coroutine path that waits for the main map and an async server-time
 * check. OnRecapDialogLoaded schedules rewards, broadcasts league results and calls MarkFinished,
 * whose saved IsFinished flag makes later calls stop early.
 */
using Newtonsoft.Json;
using SyleRex.TG;
using static SyleRex.TG.Mediator.Leaderboard;
using SyleRex.TG.Mediator.Leaderboards;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public abstract class TournamentBaseEvent : EventBaseAnnouncable
{
#region circumstance constants
	public const string CONFIG_TIME_CUTOFF = "time_cutoff_hours";
	public const string CONFIG_ENROLL_LEVEL = "enroll_level_pass";
	/// <summary>
	/// Messenger message names; DID_FINISH carries the finished tournament, and PRE_FINISH carries
	/// a LeagueResultInfo or null.
	/// </summary>
	public const string RANK_UPDATED = "T_RANK_UPDATED";
	public const string REQUEST_RANK = "T_REQUEST_RANK";
	public const string REQUEST_NEW_RANK = "T_REQUEST_NEW_RANK";
	public const string DID_FINISH = "T_FINISHED";
	public const string PRE_FINISH = "T_PRE_FINISHED";
#endregion


	/// <summary>
	/// Set inside the server-time callback of ReactToEventFinished, so expiry handling from resume,
	/// level end or the finished broadcast runs once per instance; if the server request fails it
	/// stays false and a later trigger retries.
	/// </summary>
	protected bool recapAlreadyShowed;
	protected bool wasEnrolled;
	/// <summary>
	/// isPastDue becomes true once a past-due event passes the server-time check; isPastDueChecking
	/// is true while that check is in flight, and the recap coroutines poll both.
	/// </summary>
	protected bool isPastDue;
	protected bool isPastDueChecking;
	/// <summary>
	/// Set after a passed check in ReactToEventFinished, letting ReactToPastDueEvent accept the
	/// event without a second server request.
	/// </summary>
	bool serverTimeChecked = false;


	protected UserData.LeaderboardEventProgressData _eventSaveData;
	/// <summary>
	/// Lazily fetches this event's entry from the user's progress dictionary keyed by Id, creating
	/// it on first access so callers never see null. When the stored Start/End differ from the
	/// current GameEvent dates, the stored dates are overwritten and saved locally; the record is
	/// then cached in the backing field for the life of the instance.
	/// </summary>
	protected UserData.LeaderboardEventProgressData eventSaveData
	{
		get
		{
			if( _eventSaveData == null )
			{
				Dictionary<int, UserData.LeaderboardEventProgressData> progressDict =
					ApiManager.Instance.UserData.leaderboardEventProgress;
				if( !progressDict.ContainsKey( this.Id ) )
					progressDict[ Id ] = new UserData.LeaderboardEventProgressData();

				_eventSaveData = progressDict[ Id ];

				//reset score data if last save was in a different event
				if( _eventSaveData.Start != GameEvent.StartDate || _eventSaveData.End != GameEvent.EndDate )
				{
					_eventSaveData.Start = GameEvent.StartDate;
					_eventSaveData.End = GameEvent.EndDate;
					ApiManager.Instance.SaveLocal( false );
				}
			}
			return _eventSaveData;
		}
	}


	//this value is saved
	protected bool MarkedAsFinished => eventSaveData.IsFinished;
	public bool AnnouncementSeen
	{
		get { return eventSaveData.AnnouncementSeen; }
		set { eventSaveData.AnnouncementSeen = value; }
	}
	/// <summary>
	/// Hours before EndDate after which players who never entered can no longer join; see
	/// IsValidTimeCutoff.
	/// </summary>
	public double TimeCutoffHours { get; protected set; }
	/// <summary>
	/// When false, a user-data merge or user update alone marks the player as entered through
	/// OnUserDataMerge.
	/// </summary>
	public bool EnrollLevelPass { get; protected set; }
	/// <summary>
	/// Both thresholds are written by ParseLeagueThresholds through their backing fields, which
	/// TryGetInt fills via out.
	/// </summary>
	public int PromoteThreshold { get { return promoteThreshold; } private set { promoteThreshold = value; } }
	public int DemoteThreshold { get { return demoteThreshold; } private set { demoteThreshold = value; } }
	public int ParticipantDemoteOffset { get; private set; }
	public int ConfigBucketSize { get; private set; }
	/// <summary>
	/// ShowRecapDialog polls every frame until this is set true.
	/// </summary>
	public bool RecapRewardCompleted;
	/// <summary>
	/// Stops a second past-due recap from being queued while one flow operation is pending; the
	/// operation's OnFinished clears it.
	/// </summary>
	protected bool _isRecapDialogSceduled;

	private int promoteThreshold;
	private int demoteThreshold;

	/// <summary>
	/// Missing cutoff and enrollment settings default to 0 and false. UpdateConfigValues(-1) builds
	/// rewards from the cached league's path. Listeners are attached last, so every instance stays
	/// subscribed until RemoveAllListeners runs.
	/// </summary>
	public TournamentBaseEvent( TGBaseGameEvent gameEvent ) : base( gameEvent )
	{
		//circumstances
		double timeCutoffVal;
		gameEvent.TryGetDouble( CONFIG_TIME_CUTOFF, out timeCutoffVal, 0 );
		TimeCutoffHours = timeCutoffVal;

		bool enrollLevelPass;
		gameEvent.TryGetBool( CONFIG_ENROLL_LEVEL, out enrollLevelPass, false );
		EnrollLevelPass = enrollLevelPass;

		// Only logs; eligibility itself is enforced by HasRequiredAppConfigData.
		if( UsesLeagueSystem() && !LeaguesAssistant.AppConfigDataExists() )
		{
			Log.Error( "Tournament id " + Id + " is missing required app config Leagues data, marking as inelligible" );
		}

		UpdateConfigValues( -1 );

		AddAllListeners();
	}

	/// <summary>
	/// Runs on "OnEventApplicationPause"; on resume it retries expiry handling for an expired event
	/// unless an ad or rewarded flow is in progress.
	/// </summary>
	void OnApplicationPause( bool isPaused )
	{
		if( !isPaused && HasExpired && !recapAlreadyShowed
		   && !SharedCore.AdService.watchingAdNow && !SharedCore.AdService.inRVflow )
		{
			ReactToEventFinished( this );
		}
	}

	/// <summary>
	/// Handles the event-finished broadcast only for this instance and only before the recap has
	/// been handled.
	/// </summary>
	protected void ReactToEventFinished( LimitedTimeEventAssistant.EventBase expiredEvent )
	{
		if( expiredEvent == this && !recapAlreadyShowed )
		{
			//because of timezone issues, we need to compare using UTC, since server time will always be UTC
			if( EndDate.ToUniversalTime() - DateTime.UtcNow > TimeSpan.Zero )
			{
				return;
			}

			CheckServerTime( ( isCheater ) =>
			{
				recapAlreadyShowed = true;

				TGGameEvent gameEVent = GameEvent as TGGameEvent;

				// A detected clock change finishes and removes the game event without a recap or
				// rewards.
				if( isCheater )
				{
					Debug.LogWarning( "User cheat with time ti close Tournament Event. He will not take a rewark" );
					if( gameEVent != null )
					{
						gameEVent.FinishAndRemove();
					}
					return;
				}

				serverTimeChecked = true;

				if( gameEVent != null )
				{
					gameEVent.Finish();
				}

				// Away from the main map, the recap waits for OnGoToMainMap; OnReturnToScene
				// unsubscribes itself before showing, so it fires once.
				if( MainMapState.IsCurrentState )
				{
					Debug.Log( "Show tournament recap window from main map" );
					ShowRecap();
				}
				else
				{
					Debug.Log( "Schedule tournament recap window" );
					SharedCore.Messenger.AddListener( SessionAssistantEvents.OnGoToMainMap, OnReturnToScene );
				}
			} );
		}
	}

	#region PastDueLogic
	bool IsPastDueEvent()
	{
		return GameEvent is TGPastDueGameEvent;
	}

	/// <summary>
	/// Listeners are dropped first, so a past-due instance acts only through the recap coroutine.
	/// Players who entered go through the server-time check, which is skipped if one already
	/// passed; players who never entered are finished at once.
	/// </summary>
	public override void ReactToPastDueEvent( TGPastDueGameEvent pastDueEvent )
	{
		if( MarkedAsFinished ) { return; }

		RemoveAllListeners();

		//player was in the event at one point
		if( DidEnterTournament() )
		{
			if( !isPastDue )
			{
				isPastDueChecking = true;
				if( serverTimeChecked )
				{
					isPastDueChecking = false;
					isPastDue = true;
				}
				else
				{
					// On request failure isPastDue stays false; a detected clock change also
					// leaves it false, and in both cases the queued recap coroutine exits without
					// showing.
					CheckServerTime( ( isCheater ) =>
					{
						isPastDueChecking = false;
						isPastDue = !isCheater;
					},
					() =>
					{
						isPastDueChecking = false;
					} );
				}
			}

			SchedulePastDueRecapPopupIfNeed();
		}
		else
		{
			Debug.Log( "[RT] MarkFinished as !DidEnterTournament()" );
			MarkFinished();
		}
	}

	/// <summary>
	/// Shifts the shared recap priority by the event type's enum value, so recaps of different
	/// event types get distinct priorities.
	/// </summary>
	int RecapPriority => RegionManager.GetFlowPriority( MapFlowPriorityType.TournamentBaseEventRecap ) + (int)GetEventType();

	Coroutine _waitScheduleRecapCoro;
	/// <summary>
	/// The stored coroutine handle keeps one wait loop per instance; WaitScheduleRecap clears it
	/// when it ends.
	/// </summary>
	void SchedulePastDueRecapPopupIfNeed()
	{
		if( _waitScheduleRecapCoro == null )
		{
			_waitScheduleRecapCoro = MonoService<LimitedTimeEventAssistant>.Instance.StartCoroutine( WaitScheduleRecap() );
		}
	}

	/// <summary>
	/// Waits for the main map, then queues the past-due recap as a flow operation through a
	/// messenger broadcast, but only while a check is pending or passed and nothing is already
	/// queued.
	/// </summary>
	IEnumerator WaitScheduleRecap()
	{
		yield return new WaitUntil( () => MainMapState.IsCurrentState );

		if( isPastDueChecking || isPastDue )
		{
			if( !MarkedAsFinished && !_isRecapDialogSceduled )
			{
				CoroutineFlowOperation operation = new CoroutineFlowOperation( ScedulePastDueRecapPopup(),
					RecapPriority, "PastDueRecapOperation: " + GetEventType() + " #" + Id, CharmKing.Instance );

				SharedCore.Messenger.Broadcast( "MessengerEvents.MainMapStateAddOperation", (FlowOperationBase)operation );

				operation.OnFinished = () =>
				{
					_isRecapDialogSceduled = false;
				};
				// Set after the broadcast; the operation's OnFinished resets it so a later call
				// can queue again.
				_isRecapDialogSceduled = true;
			}
		}

		_waitScheduleRecapCoro = null;
	}

	/// <summary>
	/// Each past-due tournament queues its own recap on the map flow; this makes sure every one has.
	/// </summary>
	public static IEnumerator SchedulePastDueRecapPopups()
	{
		var localEvents = MonoService<LimitedTimeEventAssistant>.Instance.localEvents;
		if( localEvents != null )
		{
			foreach( TournamentBaseEvent tournament in localEvents.Events.Values.OfType<TournamentBaseEvent>() )
			{
				if( tournament.isPastDueChecking || tournament.isPastDue )
				{
					tournament.SchedulePastDueRecapPopupIfNeed();
				}
			}
		}
		// Completes in a single step with no yield value, so callers can run it as a flow step.
		yield break;
	}

	/// <summary>
	/// Waits frame by frame until the server check ends, then shows the recap only if the past-due
	/// state was confirmed.
	/// </summary>
	IEnumerator ScedulePastDueRecapPopup()
	{
		while( isPastDueChecking )
		{
			yield return null;
		}
		if( !isPastDue )
		{
			yield break;
		}

		ShowRecap();
	}
	#endregion

	/// <summary>
	/// Returns early through the saved IsFinished flag, so it is safe to call repeatedly. It saves,
	/// removes the game event by its concrete type, detaches listeners, then broadcasts DID_FINISH;
	/// because this instance has already unsubscribed, only other tournaments refresh rank and
	/// timer in OnTournamentFinished.
	/// </summary>
	public void MarkFinished()
	{
		if( eventSaveData.IsFinished ) { return; }

		eventSaveData.IsFinished = true;
		TGApi.SaveData();

		if( GameEvent is TGGameEvent ) (GameEvent as TGGameEvent).FinishAndRemove();
		else if( GameEvent is TGPastDueGameEvent ) (GameEvent as TGPastDueGameEvent).Remove();

		RemoveAllListeners();

		SharedCore.Messenger.Broadcast( DID_FINISH, this );
	}

	public override bool IsEventCompleted()
	{
		return MarkedAsFinished;
	}

	/// <summary>
	/// Unlock uses strictly greater than while display uses at least. Example: with UnlockLevel 20,
	/// level 20 is not eligible and level 21 is.
	/// </summary>
	public override bool IsEligible()
	{
		return 	(ApiManager.Instance.CurrentLevel > UnlockLevel) && !IsEventCompleted() && IsEnabled && HasRequiredAppConfigData();
	}

	public override bool IsEligibleToDisplay()
	{
		return 	(ApiManager.Instance.CurrentLevel >= DisplayLevel ) && !IsEventCompleted() && IsEnabled && HasRequiredAppConfigData();
	}

	public override bool HasRequiredAppConfigData()
	{
		return !UsesLeagueSystem() || LeaguesAssistant.AppConfigDataExists();
	}

	public abstract bool IsEnrolled();
	public abstract string CurrentSegment();
	public virtual bool CanMarkEntered() { return true; }
	public override bool IsNewThresholdReached() { return false; }

	/// <summary>
	/// Records entry once, together with the league held at that moment; later calls leave the
	/// cached league unchanged, so reward paths follow the league the player joined in.
	/// </summary>
	protected virtual void MarkEnteredState()
	{
		if( IsEventCompleted() || !IsActive ) return;

		if( !eventSaveData.DidEnterTournament )
		{
			eventSaveData.DidEnterTournament = true;
			eventSaveData.CachedLeagueId = LeaguesAssistant.CurrentLeagueId;
			TGApi.SaveData();
		}
	}

	protected bool DidEnterTournament()
	{
		return eventSaveData.DidEnterTournament;
	}

	/// <summary>
	/// True only for players who never entered once the join cutoff has passed.
	/// </summary>
	protected bool CantEnterTournament()
	{
		return !DidEnterTournament() && !IsValidTimeCutoff();
	}

	protected virtual void OnUserDataMerge()
	{
		if( !EnrollLevelPass )
		{
			MarkEnteredState();
		}
	}

	/// <summary>
	/// Reports true when server time is more than 5 minutes before EndDate, meaning the local clock
	/// claimed expiry early. Example: EndDate 12:00 UTC and server 11:50 gives a 10-minute offset,
	/// so true; server 11:57 gives 3 minutes, so false. onFail runs when the request fails or times
	/// out.
	/// </summary>
	void CheckServerTime( Action<bool> onSuccess, Action onFail = null )
	{
		Debug.Log( "Tournament Event is done, we need to check server time" );
		TGTime.GetServerTime( timeout: 30,
		( DateTime dateTime ) =>
		{
			//because of timezone issues, we need to compare using UTC, since server time will always be UTC
			TimeSpan offset = EndDate.ToUniversalTime() - dateTime.ToUniversalTime();

			if( offset > TimeSpan.FromMinutes( 5 ) )
			{
				Debug.LogWarning( "User switch clock to pass Tournament Event" );
				if( onSuccess != null ) onSuccess( true );
				return;
			}

			onSuccess( false );
		},
		( Exception ex ) =>
		{
			Debug.LogWarning( "Can't get server time to verify Tournament Event ending" );
			if( onFail != null ) onFail();
		} );
	}

	/// <summary>
	/// Past-due events reuse the cached lists when both are non-empty and otherwise rebuild from
	/// config. Live events rebuild on every call and store the result as that cache. A non-negative
	/// leagueID selects that league's rewards instead of the cached one.
	/// </summary>
	public void UpdateConfigValues( int leagueID = -1 )
	{
		ParseLeagueThresholds();

		if( IsPastDueEvent() )
		{
			var cachedRewardPacks = eventSaveData.CachedRewardPacks;
			var cachedRewards = eventSaveData.CachedRewards;

			if( cachedRewardPacks != null && cachedRewardPacks.Count > 0 && cachedRewards != null && cachedRewards.Count > 0 )
			{
				RewardPacks = cachedRewardPacks;
				Rewards = cachedRewards;
				return;
			}

			if( DidEnterTournament() )
			{
				Debug.LogError( "Past due tournament event " + GameEvent.Id + " is missing cached rewards, reverting to base event config values" );
			}
		}

		RewardVisual visual = RewardVisual.bronze_chest;
		bool isValueChest = false;

		// The lists are cleared in place before reading, so a missing config leaves them empty.
		RewardPacks.Clear();
		Rewards.Clear();

		string path = GetRewardsPath( leagueID );
		TGConfigNode rewardsNode;
		if( GameEvent.TryGetNode( path, out rewardsNode ) == false )
		{
			Debug.LogError( "Missing path " + path + " for tournament event " + Id + ", trying 'rewards'" );

			if( GameEvent.TryGetNode( "rewards", out rewardsNode ) == false )
			{
				Debug.LogError( "Missing fallback 'rewards' path for tournament event " + Id );
				return;
			}
			path = "rewards";
		}

		// Each child node covers a rank range, and its rewards are read from indices 0, 1, 2 and
		// so on until one is missing. Ranks are 1-based and stored at index rank-1.
		foreach( TGConfigVariable rankNode in rewardsNode )
		{
			TGConfigNode node = rankNode as TGConfigNode;
			// A child that is not a node aborts with an exception; ranges parsed before it stay in
			// the lists.
			if( node == null ) throw new Exception( "Tournament rewards set not correct." );

			int start = (int)node.GetDouble( "rank_start" );
			int end = (int)node.GetDouble( "rank_end" );

			RewardData sched = null;
			List<RewardData> rewards = new List<RewardData>();
			int ind = 0;
			while( true )
			{
				string line = path + "." + node.Name + "." + ind.ToString();
				if( !RewardData.TryGetRewardFromConfig( line, out sched, GameEvent ) ) break;

				rewards.Add( sched );
				ind++;
			}

			// visual is declared outside the loop, so a node without a valid "visual" inherits the
			// previous node's value.
			string visualStr = string.Empty;
			if( node.TryGetString( "visual", out visualStr ) && Enum.IsDefined( typeof( RewardVisual ), visualStr ) )
			{
				visual = (RewardVisual)Enum.Parse( typeof( RewardVisual ), visualStr );
			}

			node.TryGetBool( "is_value_chest", out isValueChest, false );

			// Grows both lists with empty placeholders up to rank i, so gaps between ranges hold
			// empty rewards. Example: ranges 1-1 and 3-5 give lists of 5 with index 1 empty.
			for( int i = start; i <= end; i++ )
			{
				while( Rewards.Count < i )
				{
					Rewards.Add( new List<RewardData>() );
					RewardPacks.Add( new RewardPack() );
				}

				// Every rank in a range shares the same reward list instance.
				Rewards[ i - 1 ] = rewards;
				RewardPacks[ i - 1 ].Rewards = rewards;
				RewardPacks[ i - 1 ].Visual = visual;
				RewardPacks[ i - 1 ].IsValueChest = isValueChest;
			}
		}

		if( !IsPastDueEvent() )
		{
			eventSaveData.CachedRewards = Rewards;
			eventSaveData.CachedRewardPacks = RewardPacks;
			ApiManager.Instance.SaveLocal( false );
		}
	}

	public int GetCachedLeagueId() //makes sure league id is valid, needed in some cases when config was changed
	{
		CheckCachedLeagueId();
		return eventSaveData.CachedLeagueId;
	}

	/// <summary>
	/// When the stored league id is not among the integer-named children of "leagues", it is
	/// replaced with the nearest id. On equal distance Aggregate keeps the later element, so after
	/// the ascending sort the larger id wins. Example: ids 1, 3, 5 and cached 4 give 5. The change
	/// is not saved here.
	/// </summary>
	void CheckCachedLeagueId()
	{
		if( !UsesLeagueSystem() ) return;

		TGConfigNode leaguesNode;
		if( GameEvent.TryGetNode( "leagues", out leaguesNode ) == false )
		{
			Debug.LogError( "Tournament " + GameEvent.Id + " is missing 'leagues' node" );
			return;
		}

		List<int> leagueIds = new List<int>();
		foreach( TGConfigVariable tier in leaguesNode )
		{
			int id;
			if( int.TryParse( tier.Name, out id ) )
			{
				leagueIds.Add( id );
			}
			else
			{
				Debug.LogError( "Tournament " + GameEvent.Id + " tier name is not an integer: " + tier.Name );
			}
		}

		if( leagueIds.Contains( eventSaveData.CachedLeagueId ) ) return;

		int cachedLeagueId = eventSaveData.CachedLeagueId;
		leagueIds.Sort( ( a, b ) => a.CompareTo( b ) );
		int closestId = leagueIds.Aggregate( ( x, y ) => Mathf.Abs( x - cachedLeagueId ) < Mathf.Abs( y - cachedLeagueId ) ? x : y );
		eventSaveData.CachedLeagueId = closestId;
	}

	/// <summary>
	/// An explicit league id of 0 or more overrides the cached one. Example: 2 gives
	/// "leagues.2.rewards"; without leagues the path is always "rewards".
	/// </summary>
	string GetRewardsPath( int leaguePathID = -1 )
	{
		CheckCachedLeagueId();

		if( leaguePathID >= 0 )
		{
			return ( UsesLeagueSystem() ) ? "leagues." + leaguePathID + ".rewards" : "rewards";
		}
		return ( UsesLeagueSystem() ) ? "leagues." + eventSaveData.CachedLeagueId + ".rewards" : "rewards";
	}

	/// <summary>
	/// Thresholds are read for the validated cached league. Bucket size and demote offset change
	/// only when their keys exist and otherwise keep their previous values.
	/// </summary>
	void ParseLeagueThresholds()
	{
		if( !UsesLeagueSystem() ) return;

		CheckCachedLeagueId();
		if( GameEvent.TryGetInt( "leagues." + eventSaveData.CachedLeagueId + ".promote_threshold", out promoteThreshold, 0 ) == false )
		{
			Debug.LogWarning( "Tournament " + GameEvent.Id + " is missing promote_threshold" );
		}

		if( GameEvent.TryGetInt( "leagues." + eventSaveData.CachedLeagueId + ".relegate_threshold", out demoteThreshold, 0 ) == false )
		{
			Debug.LogWarning( "Tournament " + GameEvent.Id + " is missing relegate_threshold" );
		}

		int bucketSize = 0;
		if( GameEvent.TryGetInt( "bucket_size", out bucketSize, 0 ) )
		{
			ConfigBucketSize = bucketSize;
		}

		int demoteOffset = 0;
		if( GameEvent.TryGetInt( "leagues." + eventSaveData.CachedLeagueId + ".participant_demote_offset", out demoteOffset, 0 ) )
		{
			ParticipantDemoteOffset = demoteOffset;
		}
	}

	private void OnReturnToScene()
	{
		SharedCore.Messenger.RemoveListener( SessionAssistantEvents.OnGoToMainMap, OnReturnToScene );

		ShowRecap();
	}

	protected bool IsWithinRecapTimeRange()
	{
		DateTime start = GameEvent.StartDate;
		DateTime end = GameEvent.EndDate;
		return IsWithinRecapTimeRange( start, end );
	}

	/// <summary>
	/// The recap stays allowed until the end plus the event's own length, compared against local
	/// time. Example: start at hour 0 and end at hour 48 give a deadline at hour 96.
	/// </summary>
	public static bool IsWithinRecapTimeRange( DateTime start, DateTime end )
	{
		TimeSpan window = end - start;
		DateTime recapDeadline = end + window;
		if( DateTime.Now < recapDeadline )
		{
			return true;
		}
		else
		{
			return false;
		}
	}

	/// <summary>
	/// Reports the recorded league change, or null when none is recorded, along with the validated
	/// previous league.
	/// </summary>
	void SubmitLeagueEvent()
	{
		if( !UsesLeagueSystem() ) return;

		int? newLeagueId = UsesLeagueSystem() ? eventSaveData.LeagueChange : null;
		int cachedLeagueId = GetCachedLeagueId();
		AnalyticsAssistant.Instance.RegisterEventMonitor<LeagueEventMonitor>(
			LeagueEventMonitor.LeagueEventActionEventArgs.Create( this, newLeagueId, cachedLeagueId ) );
	}

	/// <summary>
	/// The event is shown only to enrolled players or while joining is still open.
	/// </summary>
	public override bool CheckIsActiveBaseConditionsForDisplay()
	{
		return base.CheckIsActiveBaseConditionsForDisplay() && ( IsEnrolled() || IsValidTimeCutoff() );
	}

	/// <summary>
	/// Stops if the event is already finished or if the subclass dialog reports a cancel through
	/// its callback. It then waits for RecapRewardCompleted, shows the league popup only when
	/// LeagueChange is above 0 and polls until that popup closes.
	/// </summary>
	protected IEnumerator ShowRecapDialog()
	{
		Log.Message( "[RT] ShowRecapDialog start" );
		if( MarkedAsFinished )
		{
			Log.Message( "[RT] ShowRecapDialog not marked as finished, exit" );
			yield break;
		}

		Log.Message( "[RT] ShowRecapDialog showing recap and waiting for cancel" );
		// A reference wrapper lets the callback set a flag that the coroutine reads after the
		// yield.
		SharedCore.ReferenceValue<bool> cancelled = new SharedCore.ReferenceValue<bool>( false );
		yield return PerEventShowRecapDialog( () => { cancelled.Value = true; } );
		if( cancelled.Value )
		{
			yield break;
		}

		bool showPromotion = UsesLeagueSystem() && ( eventSaveData.LeagueChange.HasValue ? eventSaveData.LeagueChange > 0 : false );

		//wait for RPD, if its going
		Log.Message( "[RT] ShowRecapDialog while (!RecapRewardCompleted)" );
		while( !RecapRewardCompleted )
		{
			yield return null;
		}

		if( showPromotion )
		{
			Log.Message( "[RT] ShowRecapDialog showing league promotion dialog" );

			// Show the dialog
			UIAssistant.Instance.ShowDialog( "LeaguePopup", new object[] { !showPromotion } );

			// Skips a frame before polling the current dialog name.
			yield return null;

			while( UIAssistant.Instance.CurrentDialogName == "LeaguePopup" )
			{
				yield return null;
			}
		}

		//delay needed here to avoid white flash when dialog is closed
		yield return new WaitForSeconds( 0.5f );

		Log.Message( "[RT] ShowRecapDialog finish" );
	}

	/// <summary>
	/// When the recap window has passed, MarkFinished runs here, and the later check then takes the
	/// else branch, where MarkFinished returns early. Rewards are rebuilt before the recap
	/// operation is queued, and only unfinished events the player entered get it.
	/// </summary>
	protected void ShowRecap()
	{
		if( !this.IsWithinRecapTimeRange() )
		{
			Debug.Log( "[RT] MarkFinished as !IsWithinRecapTimeRange()" );
			MarkFinished();
		}

		UpdateConfigValues();

		if( !MarkedAsFinished && DidEnterTournament() )
		{
			CoroutineFlowOperation operation = new CoroutineFlowOperation( ShowRecapDialog(),
				RecapPriority, "Recap: " + GetEventType() + " #" + Id, CharmKing.Instance );

			SharedCore.Messenger.Broadcast( "MessengerEvents.MainMapStateAddOperation", (FlowOperationBase)operation );
		}
		else
		{
			Debug.Log( "[RT] MarkFinished as !MarkedAsFinished " + !MarkedAsFinished + " && DidEnterTournament() " + DidEnterTournament() );
			MarkFinished();
		}
	}

	protected abstract IEnumerator PerEventShowRecapDialog( Action onCancelled );

	/// <summary>
	/// Runs its work at most once, since MarkFinished sets IsFinished. It sends analytics and
	/// schedules non-empty rewards for restore under EventRewardKeyCode. League info is built only
	/// when no LeagueChange is recorded and a rank is known; otherwise PRE_FINISH carries null.
	/// </summary>
	public void OnRecapDialogLoaded()
	{
		if( IsEventCompleted() ) { return; }

		var rewardsPack = GetCurentRewardPackPair();
		SendRecapAnalytics( rewardsPack );

		if( rewardsPack.Value.Rewards.Count > 0 )
			MonoService<RewardAssistant>.Instance.AddScheduledRewardsRestore( rewardsPack.Value.Rewards, EventRewardKeyCode );

		LeagueResultInfo lriForPopup = null;
		if( UsesLeagueSystem() && !eventSaveData.LeagueChange.HasValue )
		{
			if( CurrentRank.HasValue )
			{
				lriForPopup = new LeagueResultInfo()
				{
					EventId = GameEvent.Id,
					CurrentRank = CurrentRank.Value,
					PromoteThreshold = PromoteThreshold,
					DemoteThreshold = DemoteThreshold,
					NumParticipants = GetNumParticipants(),
					ParticipantDemoteOffset = ParticipantDemoteOffset
				};
			}
		}

		SharedCore.Messenger.Broadcast( PRE_FINISH, lriForPopup );

		SubmitLeagueEvent();

		Debug.Log( "[RT] MarkFinished as OnRecapDialogLoaded()" );
		MarkFinished();
		ApiManager.Instance.SaveLocal( /*skipCloud*/ true );
	}
#region AnnouncementPopup

	protected virtual void OnChallengeDetailsDialog()
	{
	}

	/// <summary>
	/// Queues the announcement at DialogPriority only when HasPendingAppLaunchAnnouncements holds.
	/// </summary>
	protected override void ScheduleDialogsForAppLaunch()
	{
		if( HasPendingAppLaunchAnnouncements() )
		{
			CoroutineFlowOperation operation = new CoroutineFlowOperation( EventAnnouncementsManager.ShowEventAnnouncementWhileActive( this ),
				DialogPriority, "Announcement: " + GetEventType() + " #" + Id, CharmKing.Instance );

			SharedCore.Messenger.Broadcast( "MessengerEvents.MainMapStateAddOperation", (FlowOperationBase)operation );
		}
	}
#endregion

	/// <summary>
	/// Any level end marks entry for an eligible, unfinished event, whatever the success value,
	/// then reruns expiry handling if the event has expired.
	/// </summary>
	protected virtual void OnLevelPassed( bool success )
	{
		if( !IsEligible() ) return;
		if( IsEventCompleted() ) return;

		MarkEnteredState();

		if( HasExpired )
		{
			ReactToEventFinished( this ); //along with PlayerProfile.LevelEndedEvent, to double check
		}
	}

	/// <summary>
	/// Once set, later scheduling calls do nothing for this instance.
	/// </summary>
	bool hasScheduledNotifications;
	/// <summary>
	/// The parameterless overload lets scheduling subscribe to OnGoToMainMap.
	/// </summary>
	private void ScheduleNotifications()
	{
		ScheduleNotifications( null );
	}

	public override void ScheduleNotifications( NotificationCollection bundledNotifications )
	{
		if( IsEligible() && !hasScheduledNotifications )
		{
			hasScheduledNotifications = true;
			base.ScheduleNotifications( bundledNotifications );
		}
	}

	public void ReturnedToMap()
	{
		var et = GetEventType();
		BroadcastCurrentRank( et );
	}

	/// <summary>
	/// Compares remaining hours with the cutoff in local time. Example: cutoff 12 with 10 hours
	/// left gives false, so new players can no longer join.
	/// </summary>
	protected bool IsValidTimeCutoff()
	{
		return ( GameEvent.EndDate - DateTime.Now ).TotalHours > TimeCutoffHours;
	}
	#region BroadcastsAndListeners
	/// <summary>
	/// Messenger subscriptions here are mirrored one-for-one in RemoveAllListeners; the two static
	/// events at the end are not detached there.
	/// </summary>
	protected virtual void AddAllListeners()
	{
		SharedCore.Messenger.AddListener( "FB.OnFacebookProfileLoaded", OnFbUpdated );
		SharedCore.Messenger.AddListener<bool>( "SessionAssistant.LevelEndedEvent", OnLevelPassed );
		SharedCore.Messenger.AddListener<LimitedTimeEventAssistant.EventBase>( "LimitedTimeEventAssistant.OnBaseLimitedTimeEventFinished", ReactToEventFinished );
		SharedCore.Messenger.AddListener( "CheckForEventOverrideDialogMsg", OnChallengeDetailsDialog );
		SharedCore.Messenger.AddListener( "UserData.MergeCompletedMessage", OnUserDataMerge );
		SharedCore.Messenger.AddListener<LimitedTimeEventAssistant.EventType>( REQUEST_NEW_RANK, BroadcastNewRank );
		SharedCore.Messenger.AddListener<LimitedTimeEventAssistant.EventType>( REQUEST_RANK, BroadcastCurrentRank );
		SharedCore.Messenger.AddListener<TournamentBaseEvent>( DID_FINISH, OnTournamentFinished );
		SharedCore.Messenger.AddListener<bool>( "OnEventApplicationPause", OnApplicationPause );
		SharedCore.Messenger.AddListener( SessionAssistantEvents.OnGoToMainMap, ScheduleNotifications );
		SharedCore.Messenger.AddListener( SessionAssistantEvents.OnGoToMainMap, ReturnedToMap );

		TGConfig.OnGameEventClosed += OnGameEventClosed;
		ApiManager.OnUserUpdated += OnUserDataMerge;

	}

	protected virtual void RemoveAllListeners()
	{
		SharedCore.Messenger.RemoveListener( "FB.OnFacebookProfileLoaded", OnFbUpdated );
		SharedCore.Messenger.RemoveListener<bool>( "SessionAssistant.LevelEndedEvent", OnLevelPassed );
		SharedCore.Messenger.RemoveListener<LimitedTimeEventAssistant.EventBase>( "LimitedTimeEventAssistant.OnBaseLimitedTimeEventFinished", ReactToEventFinished );
		SharedCore.Messenger.RemoveListener( "CheckForEventOverrideDialogMsg", OnChallengeDetailsDialog );
		SharedCore.Messenger.RemoveListener( "UserData.MergeCompletedMessage", OnUserDataMerge );
		SharedCore.Messenger.RemoveListener<LimitedTimeEventAssistant.EventType>( REQUEST_NEW_RANK, BroadcastNewRank );
		SharedCore.Messenger.RemoveListener<LimitedTimeEventAssistant.EventType>( REQUEST_RANK, BroadcastCurrentRank );
		SharedCore.Messenger.RemoveListener<TournamentBaseEvent>( DID_FINISH, OnTournamentFinished );
		SharedCore.Messenger.RemoveListener<bool>( "OnEventApplicationPause", OnApplicationPause );
		SharedCore.Messenger.RemoveListener( SessionAssistantEvents.OnGoToMainMap, ScheduleNotifications );
		SharedCore.Messenger.RemoveListener( SessionAssistantEvents.OnGoToMainMap, ReturnedToMap );
	}

	public override void Cleanup()
	{
		base.Cleanup();
		RemoveAllListeners();
	}

	/// <summary>
	/// Reacts only to the closing of this instance's own game event.
	/// </summary>
	private void OnGameEventClosed( TGGameEvent evt )
	{
		if( evt.Id == GameEvent.Id )
		{
			RemoveAllListeners();
		}
	}
	#endregion
	/// <summary>
	/// Adds to the saved score, persists it and returns the new total.
	/// </summary>
	protected int IncrementProgressScore( int amount )
	{
		eventSaveData.Score += amount;
		TGApi.SaveData();

		return eventSaveData.Score;
	}

	/// <summary>
	/// Rebuilds rewards, then maps the 1-based rank to its list; ranks beyond the table get an
	/// empty list. Example: with 10 entries, rank 12 returns an empty list.
	/// </summary>
	public override KeyValuePair<int, List<RewardData>> GetCurrentRewardPair()
	{
		UpdateConfigValues(); //make sure what it gives points is what is given rewards
		int rank = CurrentRank.Value;
		if( Rewards.Count < rank )
		{
			return new KeyValuePair<int, List<RewardData>>( rank, new List<RewardData>() );
		}
		return new KeyValuePair<int, List<RewardData>>( rank, Rewards[ rank - 1 ] );
	}

	/// <summary>
	/// Without a rank, the key is -1 and the pack is empty.
	/// </summary>
	public override KeyValuePair<int, RewardPack> GetCurentRewardPackPair()
	{
		UpdateConfigValues();//про кеш


		bool hasRank = CurrentRank.HasValue;
		int rank = (hasRank) ? CurrentRank.Value : -1;

		if( !hasRank || Rewards.Count < rank )
		{
			return new KeyValuePair<int, RewardPack>( rank, new RewardPack() );
		}
		return new KeyValuePair<int, RewardPack>( rank, RewardPacks[ rank - 1 ] );
	}

	/// <summary>
	/// Set only through OnRankUpdated; subclasses may override CurrentRank.
	/// </summary>
	private int? cachedRank;
	public virtual int? CurrentRank { get { return cachedRank; } }
	/// <summary>
	/// Stores the rank and rebuilds rewards so rank lookups match, then broadcasts RANK_UPDATED
	/// with this event and the rank unless the event is finished.
	/// </summary>
	protected void OnRankUpdated( int? rank )
	{
		cachedRank = rank;

		UpdateConfigValues();
		if( !eventSaveData.IsFinished )
		{
			SharedCore.Messenger.Broadcast( RANK_UPDATED, (LimitedTimeEventAssistant.EventBase)this, rank );
		}
	}

	/// <summary>
	/// Answers only requests for this event type and re-broadcasts the stored rank without fetching
	/// a new one.
	/// </summary>
	protected void BroadcastCurrentRank( LimitedTimeEventAssistant.EventType et )
	{
		if( GetEventType() == et )
		{
			OnRankUpdated( CurrentRank );
		}
	}

	/// <summary>
	/// Runs in tournaments still subscribed when another one finishes, refreshing their rank and
	/// timer.
	/// </summary>
	void OnTournamentFinished( TournamentBaseEvent t )
	{
		BroadcastCurrentRank( GetEventType() );
		SharedCore.Messenger.Broadcast<LimitedTimeEventAssistant.EventType>( "REFRESH_EVENT_TIMER", GetEventType() );
	}

	protected abstract void OnFbUpdated();
	public abstract void UpdateScore( int score );
	protected abstract void BroadcastNewRank( LimitedTimeEventAssistant.EventType et );

	/// <summary>
	/// Mediator connection functions generated by scripts 
	/// </summary>
	protected abstract int? DataPointType();
	protected abstract int? GetBasePointsEarned();
	protected abstract int? GetExtraPointsEarned();
	public abstract void ResetExtraPointsEarned();
	public abstract int GetNumParticipants();

	/// <summary>
	/// Mediator connection functions generated by a scripts
	/// </summary>
	public bool TryGetDataPointsEarned( bool levelSuccess, out int typeValue, out int earnedValue )
	{
		typeValue = -1;
		earnedValue = -1;

		if( !levelSuccess || !IsActive || IsEventCompleted()
			|| !LevelIsPartOfEvent( null ) || ( !eventSaveData.DidEnterTournament && !CanMarkEntered() ) )
		{
			return false;
		}

		int? dataPointType = DataPointType();
		int? basePointsEarned = GetBasePointsEarned();

		if( dataPointType.HasValue
			&& basePointsEarned.HasValue )
		{
			typeValue = dataPointType.Value;
			earnedValue = basePointsEarned.Value;
			return true;
		}
		else
		{
			return false;
		}
	}

	/// <summary>
	/// Same checks as TryGetDataPointsEarned without the level-success condition, reporting extra
	/// points instead of base points.
	/// </summary>
	public bool TryGetDataExtraPointsEarned( out int typeValue, out int earnedValue )
	{
		typeValue = -1;
		earnedValue = -1;

		if( !IsActive || IsEventCompleted()
			|| !LevelIsPartOfEvent( null ) || ( !eventSaveData.DidEnterTournament && !CanMarkEntered() ) )
		{
			return false;
		}

		int? dataPointType = DataPointType();
		int? basePointsEarned = GetExtraPointsEarned();

		if( dataPointType.HasValue
			&& basePointsEarned.HasValue )
		{
			typeValue = dataPointType.Value;
			earnedValue = basePointsEarned.Value;
			return true;
		}
		else
		{
			return false;
		}
	}

	/// <summary>
	/// rewardVariant is the rank only when the pack has rewards, otherwise null. GetCachedLeagueId
	/// may correct the stored league first.
	/// </summary>
	public void SendRecapAnalytics( KeyValuePair<int, RewardPack> rewardsPack )
	{
		int? newLeagueId = UsesLeagueSystem() ? eventSaveData.LeagueChange : null;
		int cachedLeagueId = GetCachedLeagueId();
		AnalyticsAssistant.Instance.RegisterEventMonitor<GameEventActionEventMonitor>(
			GameEventActionEventMonitor.GameEventActionEventArgs.Create( rewardsPack.Value.Rewards, this,
				rewardVariant: rewardsPack.Value.Rewards.Any() ? rewardsPack.Key : ( int? )null, rewardSource: GameEventActionEventMonitor.RewardSource.Earned,
				leagueChange: newLeagueId, previousLeague: cachedLeagueId ) );
	}

	/// <summary>
	/// Overriding this to false gives the plain "rewards" path and skips thresholds and league
	/// reporting.
	/// </summary>
	public virtual bool UsesLeagueSystem()
	{
		return true;
	}

	/// <summary>
	/// Returns the limit for bucket or rolling slicing and -1 when the capacity is missing or of
	/// another type; the Guid constructor throws on a malformed id string.
	/// </summary>
	public int GetLeaderboardCapacity()
	{
		var capacity = TGLeaderboardBase.GetCapacity( new Guid( GameEvent.LeaderboardId ) );

		if( capacity == null )
		{
			Log.Error( "Missing capacity for tournament " + Id + ", leaderboard " + GameEvent.LeaderboardId );
			return -1;
		}

		switch( capacity.SlicingType )
		{
			case SlicingTypeEnum.Bucket:
				return ( capacity as LeaderboardBucketCapacity ).Limit;
			case SlicingTypeEnum.Rolling:
				return ( capacity as LeaderboardRollingCapacity ).Limit;
			default:
				return -1;
		}
	}

	/// <summary>
	/// Announces only to players who have not entered while joining is still open.
	/// </summary>
	public override bool HasPendingAppLaunchAnnouncements()
	{
		return IsStarted && IsUnlockLevelMet && CheckIsActiveBaseConditionsForDisplay() && !DidEnterTournament() && IsValidTimeCutoff();
	}

	/// <summary>
	/// A reward entry mapped from JSON keys reward_type and qty; GetRewardDataFormat converts it to
	/// RewardData.
	/// </summary>
	[Serializable]
	public class RankingRewardData
	{
		[JsonProperty( "reward_type" )]
		public RewardType Type;

		[JsonProperty( "qty" )]
		public int Amount;

		public RankingRewardData() { }

		public RewardData GetRewardDataFormat()
		{
			return new RewardData( this.Type, this.Amount);
		}
	}

	/// <summary>
	/// Snapshot sent with PRE_FINISH, filled in OnRecapDialogLoaded.
	/// </summary>
	public class LeagueResultInfo
	{
		public int EventId;         //event.id
		public int CurrentRank;     //GetRank()
		public int PromoteThreshold;//event.promoteThreshold
		public int DemoteThreshold; //event.demoteThreshold
		public int NumParticipants; //event.GetNumParticipants()
		public int ParticipantDemoteOffset;//event.ParticipantDemoteOffset
	}
}
