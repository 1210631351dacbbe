using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using SyleRex;
using SyleRex.TG;
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Facebook.MiniJSON;
using UnityEngine;
using SyleRex;
using SyleRex.TG;
using Newtonsoft.Json;
using SharedCore;
#if WORTAL_BUILD
using WorTal;
#endif

/// <summary>
/// this class represents any kind of event that may have more than one
/// threshold/value/progress to go along with its rewards and goal to
/// be achieved and it may be associated with regions
///
/// it may still be useful for limited time events that are not challenge
/// event but have more than one threshold planned
/// </summary>
public class ChallengeEvent : EventBaseAnnouncable, IPostLevelFlowClient {
	private static string _intervalPathSC = "intervals.{0}.star_count";
	private static string _intervalPathCharmBracelet = "intervals.{0}.charm_count";
	protected const string intervalRoot = "intervals";

	protected List<ChallengeEventInterval> intervals = new List<ChallengeEventInterval>();
	private bool _areYouSureListenerAdded;

	public ChallengeEvent(TGBaseGameEvent gameEvent) : base(gameEvent) {
		ParseIntervalValues(gameEvent);
		if (MonoService<ChallengeEventAssistant>.HasInstance() &&
		    MonoService<ChallengeEventAssistant>.Instance.HasEventAreYouSureDataForEventType(GetEventType())) {
			Messenger.AddListener("ChallengeAreYouSureDialog.RequestAreYouSureBroadcastEvent",
			ReactToAreYouSureBroadcast);
			_areYouSureListenerAdded = true;
		}
		AddAllListeners();
	}

	public virtual string GetConfigIntervalPath(LimitedTimeEventAssistant.EventType eventType){
		switch(eventType){
			case LimitedTimeEventAssistant.EventType.StarChallenge:
				return _intervalPathSC;
			case LimitedTimeEventAssistant.EventType.CharmBracelet:
				return _intervalPathCharmBracelet;
			case LimitedTimeEventAssistant.EventType.TreasureHunt :
				return "none";
		}
		Debug.LogError("Don't have intervals for event type: " +eventType);
		return "none";
	}

	public List<ChallengeEventInterval> Intervals {
		get { return intervals; }
	}

	protected virtual void AddAllListeners() {
		TGConfig.OnGameEventClosed += OnGameEventClosed;
	}

	protected virtual void RemoveAllListeners() {
		TGConfig.OnGameEventClosed -= OnGameEventClosed;
		if (_areYouSureListenerAdded) {
			Messenger.RemoveListener("ChallengeAreYouSureDialog.RequestAreYouSureBroadcastEvent",
			ReactToAreYouSureBroadcast);
			_areYouSureListenerAdded = false;
		}
	}

	public override void BroadcastEventFinish() {
		base.BroadcastEventFinish();
		RemoveAllListeners();
	}

	private void OnGameEventClosed(TGGameEvent evt) {
		if (evt.Id == GameEvent.Id) {
			RemoveAllListeners();
		}
	}

	public override void Cleanup() {
		base.Cleanup();
		RemoveAllListeners();
	}

	public override void ReactToPastDueEvent(TGPastDueGameEvent pastDueEvent) {
		base.ReactToPastDueEvent(pastDueEvent);
		RemoveAllListeners();
	}

	private void ReactToAreYouSureBroadcast() {
		if (IsActive &&
		    MonoService<ChallengeEventAssistant>.Instance.HasEventAreYouSureDataForEventType(GetEventType()) &&
		    ShouldShowAreYouSure) {
			EventsPublicData data =
			MonoService<ChallengeEventAssistant>.Instance.GetEventAreYouSureDataForEventType(this);
			ChallengeAreYouSureDialog.RegisterAreYouSureIcon(data.Sprite(this),
			data.Priority(this),
			data.EventNameLocalizationKey,
			CurrentAccumulatedValue);
		}
	}

	/// <summary>
	/// Override this in your event
	/// </summary>

	protected virtual int CurrentAccumulatedValue {
		get { return 0; }
	}

	/// <summary>
	/// Override this in your event
	/// </summary>
	protected virtual bool ShouldShowAreYouSure {
		get { return false; }
	}

	protected virtual bool IsCurrentEvent() {
		var firstActiveEvent = MonoService<LimitedTimeEventAssistant>.Instance.GetFirstActiveEvent(GetEventType());
		if (firstActiveEvent != null) {
			return firstActiveEvent.Id == Id;
		}

		return false;
	}

	protected virtual void ParseIntervalValues(TGBaseGameEvent gameEvent) {
		int value = 1;
		string path = GetConfigIntervalPath(GetEventType());
		int intervalID = 0;
		while (gameEvent.TryGetInt(string.Format(path, intervalID++), out value)) {
			var interval = new ChallengeEventInterval {Value = value, Enabled = true};
			intervals.Add(interval);
		}
	}

	public override bool IsStarted {
		get {
			if (!MonoService<ChallengeEventAssistant>.HasInstance()) {
				return false;
			}
			return base.IsStarted && (GetCollected() > 0 || TargetsAvailable()) && IsUnlocked(this);
		}
	}

	public virtual bool IsUnlocked(LimitedTimeEventAssistant.EventBase eventBase) {
		return MonoService<ChallengeEventAssistant>.Instance.IsUnlocked(eventBase);
	}
	
	public bool IsPendingActiveEvent {
		get {
			if (!MonoService<ChallengeEventAssistant>.HasInstance()) {
				return false;
			}
			return base.IsStarted && (GetCollected() > 0 || TargetsAvailable()) &&
			       !HasExpired && !IsEventCompleted();
		}
	}

	public override LimitedTimeEventAssistant.EventType GetEventType() {
		if (_cachedType == null) {
			if (Enum.IsDefined(typeof(LimitedTimeEventAssistant.EventType), Type)) {
				_cachedType =
				(LimitedTimeEventAssistant.EventType)Enum.Parse(typeof(LimitedTimeEventAssistant.EventType), Type);
			}
			else {
				_cachedType = LimitedTimeEventAssistant.EventType.OTHER;
			}
		}

		return _cachedType.Value;
	}

	public virtual bool TargetsAvailable() {
		int amountLeft = 0;
		switch (GetEventType()) {
			case LimitedTimeEventAssistant.EventType.StarChallenge:
				amountLeft = MonoService<MapConfig>.Instance.GetStarsLeftOnMainPath() - GetSumOfAllTargets();
				break;
			case LimitedTimeEventAssistant.EventType.CharmBracelet:
				amountLeft = GetSumOfAllTargets();
				break;
		}

		return amountLeft >= 0;
	}

	protected override bool LevelIsPartOfEvent(LevelProfile level) {
		return (GetCollected() > 0 || TargetsAvailable()) && ChallengeAppliesToLevel(level);
	}

	protected virtual bool ChallengeAppliesToLevel(LevelProfile level) {
		if (!Level.ProgressionIsMainPath()) {
			return false;
		}

		switch (GetEventType()) {
			case LimitedTimeEventAssistant.EventType.StarChallenge:
				return UserData.GetStarCount(level.level) < 3;
			case LimitedTimeEventAssistant.EventType.CharmBracelet:
				return Mathf.Abs(MonoService<ChallengeEventAssistant>.Instance.CharmBraceletLevel - level.level) <= ChallengeEventAssistant.MaxDistanceFromCharmLevel &&
				       MonoService<ChallengeEventAssistant>.Instance.LevelContainsCharm(level.level,
				       MonoService<ChallengeEventAssistant>.Instance.GetActiveCharm(
				       MonoService<ChallengeEventAssistant>.Instance
				       .GetEvent(LimitedTimeEventAssistant.EventType.CharmBracelet))
				       );
		}

		return false;
	}

	public override bool IsEventCompleted() {
		return GetCollectedVisual() >= GetSumOfAllTargets();
	}

	public override string ToString() {
		StringBuilder builder = new StringBuilder("Intervals: " + Environment.NewLine);
		foreach (var interval in intervals) {
			builder.Append("   " + interval.Value + "  enabled " + interval.Enabled + " " + Environment.NewLine);
		}

		builder.Append(Environment.NewLine + " Completed: " + IsEventCompleted() + Environment.NewLine);
		return base.ToString() + Environment.NewLine + builder;
	}

	public override void ScheduleNotifications(NotificationCollection bundledNotifications) {
		if (IsEventCompleted()) {
			MonoSingleton<ApiManager>.Instance.StartCoroutine(WaitScheduleNotifications());
			return;
		}

		base.ScheduleNotifications(bundledNotifications);
	}

	public virtual void OnMaxCompletedLevelStarted(ProgressionType progressionType) {
	}

	public virtual void OnGoToMainMap() {
	}

	public virtual void ReactToWinLossDetermined(SessionAssistant.GameOverState gameOverState) {
	}

	private IEnumerator WaitScheduleNotifications() {
		while (!LocalNotificationManager.IsInit) {
			yield return null;
		}

		LocalNotificationManager.ClearEventNotifications(GetEventType());
	}

	public virtual void RestoreEventProgress() {
		if (GetCollected() != GetCollectedVisual()) {
			SetCollectedVisual(GetCollected(), true);
		}
	}

	protected override bool ShowMapProgressionAnnouncement {
		get {
			return MonoService<ChallengeEventAssistant>.Instance.IsEventActiveUnlockedAndNotComplete(this) &&
						(CheckShowOnUnlock() || IsNewThresholdReached());
		}
	}

	public override bool HasPendingAppLaunchAnnouncements() {
		return MonoService<ChallengeEventAssistant>.Instance.IsEventActiveUnlockedAndNotComplete(this) &&
		       !IsEventCompleted() && GetCollected() <= 0;
	}

	public int GetCurrentIntervalID() {
		int visualCollected = GetCollectedVisual();
		float sum = 0;
		for (var i = 0; i < intervals.Count; i++) {
			sum = sum + intervals[i].Value;
			if (sum > visualCollected) {
				return i;
			}
		}

		return 0;
	}

	public int GetTargetsLeftToNextInterval() {
		int visualCollected = GetCollectedVisual();
		int difference = 0;
		int taergerTresh = 0;
		for (var i = 0; i < intervals.Count; i++) {
			taergerTresh = taergerTresh + intervals[i].Value;
			difference = taergerTresh - visualCollected;
			if (difference > 0) {
				return difference;
			}
		}

		return 0;
	}

	public int GetNextIntervalThreshold() {
		int visualCollected = GetCollectedVisual();
		int difference = 0;
		int taergerTresh = 0;
		for (var i = 0; i < intervals.Count; i++) {
			taergerTresh = taergerTresh + intervals[i].Value;
			difference = taergerTresh - visualCollected;
			if (difference > 0) {
				return taergerTresh;
			}
		}

		return taergerTresh;
	}

	public List<RewardData> GetReward(int id) {
		if (Rewards.Count > id) {
			return Rewards[id];
		}

		return null;
	}

	public List<RewardData> GetCurrentReward() {
		int intervalNum = GetCurrentIntervalID();
		return GetReward(intervalNum);
	}

	public override KeyValuePair<int, List<RewardData>> GetCurrentRewardPair() {
		int intervalNum = GetCurrentIntervalID();
		List<RewardData> rewards = GetReward(intervalNum);
		return new KeyValuePair<int, List<RewardData>>(intervalNum, rewards);
	}

	/// <summary>
	/// Challenge events give reward lists per interval, not reward packs.
	/// </summary>
	public override KeyValuePair<int, RewardPack> GetCurentRewardPackPair() {
		throw new NotSupportedException();
	}

	public bool GrantRewardPrizeBox(string rewardId, PrizeBoxType prizeBoxType, List<RewardData> reward, System.Action onFinished) {
		if (!IsRewardGranted(rewardId)) {
			try {
				MonoService<AnalyticsAssistant>.Instance.RegisterEventMonitor<GameEventActionEventMonitor>(
					GameEventActionEventMonitor.GameEventActionEventArgs.Create(reward, this, int.Parse(rewardId) + 1,
					GameEventActionEventMonitor.RewardSource.Earned, null, null, null));
			} catch (Exception e) {
				Debug.LogException(e);
			}
			MonoService<RewardAssistant>.Instance.RunChestRewardFlow(prizeBoxType, reward, RewardAssistant.RewardMoment.RewardOnButtonClick, true, () => {
				onFinished?.Invoke();
				SaveRewardGrantedStatus(Id, rewardId);
			});
			return true;
		}

		return false;
	}

	protected virtual bool IsNeedToSceduleRestore() {
		return IsNewThresholdReached();
	}
	
	public virtual void SceduleNewRewardForRestore() {
		if (IsNeedToSceduleRestore()) {
			KeyValuePair<int, List<RewardData>> pair = GetCurrentRewardPair();
			string RewardId = Id + pair.Key.ToString();

			if (pair.Value != null) {
				MonoService<RewardAssistant>.Instance.OverwriteScheduledRewardsRestore(pair.Value, RewardId);
			}
		}
	}

	public void SaveRewardGrantedStatus(int eventId, string rewardId) {
		//add eventId if not exist
		if (!MonoSingleton<ApiManager>.Instance.ChallengeEventRewards.ContainsKey(eventId)) {
			MonoSingleton<ApiManager>.Instance.ChallengeEventRewards[eventId] = new Dictionary<string, int>();

		}

		MonoSingleton<ApiManager>.Instance.ChallengeEventRewards[eventId][rewardId] = 2;
		//remove scheduled reward
		MonoService<RewardAssistant>.Instance.UnscheduleRewardRestore(eventId + rewardId);
		MonoSingleton<ApiManager>.Instance.SaveLocal();
		Debug.Log("SaveRewardGrantedStatus " + eventId + " " + rewardId);
	}

	public bool IsRewardGranted(string rewardId) {
		if (MonoSingleton<ApiManager>.Instance.ChallengeEventRewards.ContainsKey(Id)) {
			//check rewardId
			if (MonoSingleton<ApiManager>.Instance.ChallengeEventRewards[Id].ContainsKey(rewardId)) {
				return MonoSingleton<ApiManager>.Instance.ChallengeEventRewards[Id][rewardId] > 0;
			}
		} else {
			//add eventId if not exist
			MonoSingleton<ApiManager>.Instance.ChallengeEventRewards[Id] = new Dictionary<string, int>();
		}

		return false;
	}

	public override bool IsNewThresholdReached() {
		return GetIntervalThresholds()
		       .Any(interval => interval > GetCollectedVisual() && !(interval > GetCollected()));
	}

	/// <summary>
	/// should return a list equal in length to the number of intervals
	/// element x in the list will represent the target needed to reward the (x+1)th reward
	/// because the rewards are 1 based
	/// </summary>
	/// <returns> List with all the thresholds up (exlusively) to the next reward</returns>

	public virtual List<int> GetIntervalThresholds() {
		var thresholds = intervals.Select((interval) => interval.Value).ToList();
		//make it additive
		for (var i = 1; i < thresholds.Count; i++) {
			thresholds[i] += thresholds[i - 1];
		}

		return thresholds;
	}

	public virtual int GetSumOfAllTargets() {
		var total = 0;
		for (var index = 0; index < intervals.Count; index++) {
			total += intervals[index].Value;
		}

		return total;
	}

	/// <summary>
	/// get actual progress of the event - i.e. the total amount of target collected (i.e. stars/charms/...)
	/// </summary>
	public virtual int GetCollected() {
		return GetEventProgress().TargetCollected;
	}

	/// <summary>
	/// sets actual progress of the event - i.e. the total amount of target collected (i.e. stars/charms/...)
	/// </summary>
	public void SetCollected(int amount) {
		var progress = GetEventProgress();
		if (progress != null) {
			progress.TargetCollected = amount;
		}
	}

	public virtual int GetCollectedVisual() {
		var progress = GetEventProgress();
		return progress != null ? progress.TargetCollectedVisual : 0;
	}

	public virtual int GetTargetsLeft() {
		return GetSumOfAllTargets() - GetCollected();
	}
	
	public virtual void CollectTarget(int amount) {
		var progress = GetEventProgress();
		progress.TargetCollected += amount;
	}

	protected override void BroadcastAdditionalEventFinishInfo() {
		Messenger.Broadcast("LimitedTimeEventAssistant.OnBaseLimitedTimeEventFinished", (LimitedTimeEventAssistant.EventBase)this);
	}

	/// <summary>
	/// sets the collected progress visual i.e. the progress that is shown in the galaxy map regardless of the
	/// amount that is ACTUALLY collected.
	///
	/// </summary>
	/// <returns>
	/// returns true if the event is completed (based on the target threshold as the the progress target visual is set)
	/// </returns>

	public virtual bool SetCollectedVisual(int amount, bool saveProfile) {
		var wasCompletedBeforeSet = IsEventCompleted();
		var progress = GetEventProgress();
		progress.TargetCollectedVisual = amount;
		if (saveProfile) {
			MonoSingleton<ApiManager>.Instance.SaveLocal();
		}

		var isCompletedAfterSet = IsEventCompleted();

		var became = !wasCompletedBeforeSet && isCompletedAfterSet;
		if (became) {
			BroadcastAdditionalEventFinishInfo();
		}

		return became;
	}

	public  UserData.ChallengeEventProgressData GetEventProgress() {
		if (!MonoSingleton<ApiManager>.Instance.ChallengeEventProgress.ContainsKey(Id) ||
		    MonoSingleton<ApiManager>.Instance.ChallengeEventProgress[Id] == null) {
			MonoSingleton<ApiManager>.Instance.ChallengeEventProgress[Id] =
			new UserData.ChallengeEventProgressData();
		}

		return MonoSingleton<ApiManager>.Instance.ChallengeEventProgress[Id];
	}

	public override bool RequiresRegionNode {
		get { return true; }
	}

	private bool IsMapFXSupportedEvent() {
		return GetEventType() == LimitedTimeEventAssistant.EventType.CharmBracelet ||
		       GetEventType() == LimitedTimeEventAssistant.EventType.StarChallenge;
	}

	public virtual bool IsScheduled() {
		return IsMapFXSupportedEvent() && IsNewThresholdReached();
	}

	public virtual void Unschedule() {
	}

	public virtual int GetPointsAmount() {
		return GetCollected() - GetCollectedVisual();
	}

	/// <summary>
	/// Override this method to get repeats count for bulk animations (like stars for example)
	/// </summary>
	public virtual int GetRepeatsAmount() {
		return 1;
	}
} // class ChallengeEvent
