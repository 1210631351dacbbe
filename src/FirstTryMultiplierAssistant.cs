/*
 * Supplies a reward multiplier, taken from a config-driven flow, for main map and royal tournament
 * levels, and grants it when a new level is passed. Start waits until the API has run frames after
 * init and the user is logged in. It then activates both flows, caches the multiplier and
 * subscribes to messenger events, and OnDestroy removes the same subscriptions. The cached value
 * is refreshed on level starts, failed levels, returns to the map and explicit requests. Rewards
 * are granted from that cached value, not from the live one. A one-time tutorial dialog is also
 * queued on the main map, and the game records when the player has seen it.
 */
using SyleRex.TG;
using SyleRex.TG.Bundles.Flow;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FirstTryMultiplierAssistant : MonoSingleton<FirstTryMultiplierAssistant>
{
	#region Config variables

	[Header("Config")]
	const string Config_RootPath = "features.first_try_multiplier";
	const string Config_FlowPath = "features.first_try_multiplier.flow";
	const string Config_RoyalTournamentFlowPath = "features.first_try_multiplier.rt_flow";
	const string Config_UnlockLevelPath = "features.first_try_multiplier.unlock_level";
	const string Config_EnabledPath = "features.first_try_multiplier.enabled";

	#endregion

	const string _logPrefix = "[FirstTryMultiplierAssistant]";
	/// <summary>
	/// This value is returned whenever the feature is off or locked, the progression type is
	/// neither main map nor royal tournament, or the flow has no usable value.
	/// </summary>
	const int _defaultMultiplier = 1;

	/// <summary>
	/// ParseConfig reassigns both flows on every UpdateFlowObject call.
	/// </summary>
	TGFlow _tgFlow;
	TGFlow _tgFlowRoyalTournament;

	[Tooltip("Reactivates flow at game start, to force reset it state to the default")]
	public bool IsReactivateFlowOnGameStart = true;
	[SerializeField, Header("Flow variables"), Space]
	string FlowVariable_MultiplierValue = "Multiplier_Value";
	const string AttemptsOnLevel = "AttemptsOnLevel";

	#region Tutorial properties
	/// <summary>
	/// This flag is set while the tutorial coroutine runs, so the tutorial is neither scheduled nor
	/// started twice.
	/// </summary>
	public bool isFirstTryTutorialActive = false;
	/// <summary>
	/// This flag is cleared by the dialog callback, and the tutorial coroutine polls it each frame.
	/// </summary>
	bool waitingOnTutorial = false;
	#endregion

	int _cachedMultiplier = _defaultMultiplier;

	/// <summary>
	/// Every progression type other than MainMap gets the royal tournament flow, so callers check
	/// the type first.
	/// </summary>
	protected TGFlow CurrentFlow
	{
		get
		{
			if (Level.CurrentProgressionType == ProgressionType.MainMap)
			{
				return _tgFlow;
			}
			else
			{
				return _tgFlowRoyalTournament;
			}
		}
	}

	protected virtual IEnumerator Start()
	{
		while (!ApiManager.IsFramesAfterInit || !TGApi.IsLogin)
		{
			yield return null;
		}

		// Only the main map flow is force-reactivated here, as UpdateFlowObject shows.
		UpdateFlowObject(IsReactivateFlowOnGameStart);

		CacheMultiplier();

		// The event name is a string literal here and in OnDestroy, and both must match for the
		// listener to be removed.
		SharedCore.Messenger.AddListener<SessionAssistant.GameOverState>("SessionAssistantEvents.WinLossDeterminedEvent", WinLossDeterminedEvent);
		SharedCore.Messenger.AddListener<ProgressionType>(SessionAssistantEvents.OnMaxCompletedLevelStarted, OnMaxCompletedLevelStarted);
		SharedCore.Messenger.AddListener<ProgressionType>(SessionAssistantEvents.OnEventLevelStarted_ProgressionType, OnEventLevelStarted);
		SharedCore.Messenger.AddListener<ProgressionType>(CharmKing.OnNewOPELevelPassedEvent_ProgressionType, OnNewLevelFinished);
		SharedCore.Messenger.AddListener<bool>(CharmKing.OnNewLevelPassedEvent_Bool, OnNewMainMapLevelFinished);

		SharedCore.Messenger.AddListener(MessengerEvents.FirstTryMultiplierUpdateCachedMultiplierRequest, CacheMultiplier);

		SharedCore.Messenger.AddListener(MessengerEvents.GameEventsOnLoadedBackToMainMapRegion, CacheMultiplier);
		SharedCore.Messenger.AddListener(MessengerEvents.RoyalTournamentOnTransitionFromMainMapToRoyalTournamentFinished, CacheMultiplier);
		SharedCore.Messenger.AddListener(SessionAssistantEvents.OnGoToMainMap, CacheMultiplier);

		SharedCore.Messenger.AddListener(MessengerEvents.MainMapState.SceduleMapOperations, ScheduleFirstTryTutorialOperation);
	}

	protected override void OnDestroy()
	{
		SharedCore.Messenger.RemoveListener<SessionAssistant.GameOverState>("SessionAssistantEvents.WinLossDeterminedEvent", WinLossDeterminedEvent);
		SharedCore.Messenger.RemoveListener<ProgressionType>(SessionAssistantEvents.OnMaxCompletedLevelStarted, OnMaxCompletedLevelStarted);
		SharedCore.Messenger.RemoveListener<ProgressionType>(SessionAssistantEvents.OnEventLevelStarted_ProgressionType, OnEventLevelStarted);
		SharedCore.Messenger.RemoveListener<ProgressionType>(CharmKing.OnNewOPELevelPassedEvent_ProgressionType, OnNewLevelFinished);
		SharedCore.Messenger.RemoveListener<bool>(CharmKing.OnNewLevelPassedEvent_Bool, OnNewMainMapLevelFinished);

		SharedCore.Messenger.RemoveListener(MessengerEvents.FirstTryMultiplierUpdateCachedMultiplierRequest, CacheMultiplier);

		SharedCore.Messenger.RemoveListener(MessengerEvents.GameEventsOnLoadedBackToMainMapRegion, CacheMultiplier);
		SharedCore.Messenger.RemoveListener(MessengerEvents.RoyalTournamentOnTransitionFromMainMapToRoyalTournamentFinished, CacheMultiplier);
		SharedCore.Messenger.RemoveListener(SessionAssistantEvents.OnGoToMainMap, CacheMultiplier);

		SharedCore.Messenger.RemoveListener(MessengerEvents.MainMapState.SceduleMapOperations, ScheduleFirstTryTutorialOperation);

		base.OnDestroy();
	}

	/// <summary>
	/// Wraps the tutorial coroutine in a flow operation with the tutorial priority and broadcasts
	/// it for the main map state to queue. The result is used only for the log line.
	/// </summary>
	void ScheduleFirstTryTutorialOperation()
	{
		bool result = false;

		if (needToShowFirstTryTutorial())
		{
			var operation = new CoroutineFlowOperation(ShowFirstTryTutorialPopup(), RegionManager.GetFlowPriority(MapFlowPriorityType.FirstTryTutorial), "ScheduleFirstTryTutorialOperation", MonoService<RegionManager>.Instance);

			result = true;

			SharedCore.Messenger.Broadcast("MessengerEvents.MainMapStateAddOperation", (FlowOperationBase)operation);
		}

		Debug.LogFormat("<color=cyan> FirstTry Tutorial ScheduleFirstTryTutorialOperation() =</color>" + result);
	}

	bool needToShowFirstTryTutorial()
	{
		if (IsEnabledAndUnlocked())
		{
			bool firstTryTutorialSeen;

			firstTryTutorialSeen = MonoSingleton<ApiManager>.Instance.UserData.isFirstTryTutorialSeen;

			// The tutorial is shown only if it was never seen and no tutorial coroutine is
			// running.
			if ((! firstTryTutorialSeen) && (! isFirstTryTutorialActive))
				return true;
		}

		Debug.LogFormat($"<color=cyan> FirstTry Tutorial needToShowFirstTryTutorial() = FALSE</color>");
		return false;
	}

	/// <summary>
	/// Shows the dialog, waits until OnTutorialComplete clears the waiting flag, and then saves the
	/// seen flag. The seen flag is written only after the dialog callback fires.
	/// </summary>
	IEnumerator ShowFirstTryTutorialPopup()
    {
		if (isFirstTryTutorialActive)
			yield break;

		isFirstTryTutorialActive = true;

		Debug.LogFormat($"<color=cyan> FirstTry Tutorial Start </color>");

		waitingOnTutorial = true;

		UIAssistant.Instance.ShowDialog("FirstTry_FTUE", new System.Action(OnTutorialComplete));

		while (waitingOnTutorial)
        {
			yield return null;
        }

		SetFirstTryTutorialSeen(true);

		Debug.LogFormat($"<color=cyan> FirstTry Tutorial ENDed </color>");

		isFirstTryTutorialActive = false;
    }

	void OnTutorialComplete()
    {
		Debug.LogFormat($"<color=cyan> FirstTry OnTutorialComplete dialog closed by user </color>");
		waitingOnTutorial = false;
    }

	void SetFirstTryTutorialSeen(bool seen)
    {
		// The flag is stored on the shared user data and saved locally straight away.
		MonoSingleton<ApiManager>.Instance.UserData.isFirstTryTutorialSeen = seen;
		MonoSingleton<ApiManager>.Instance.SaveLocal();
	}

#region Public functions

	public bool IsEnabled
	{
		get
		{
			bool result = false;

			// A missing config entry reads as false, so the feature is off by default.
			TGConfig.TryGetBool(Config_EnabledPath, out result, defval: false);

			return result;
		}
	}

	public int UnlockLevel
	{
		get
		{
			int result = 0;

			// A missing entry reads as 0, which counts as reached at any current level of 0 or
			// more.
			TGConfig.TryGetInt(Config_UnlockLevelPath, out result, defval: 0);

			return result;
		}
	}

	public bool IsEnabledAndUnlocked()
    {
		return (IsEnabled && IsUnlockLevelReached());
	}

	public bool IsUnlockLevelReached()
    {
		// For example, with an unlock level of 20, levels 20 and up qualify.
		return (MonoSingleton<ApiManager>.Instance.CurrentLevel >= UnlockLevel);
	}

	public bool IsUnlockLevelExactly()
	{
		return (MonoSingleton<ApiManager>.Instance.CurrentLevel == UnlockLevel);
	}

	public int CurrentMultiplier
	{
		get
		{
			// Every read parses the config again and activates the flows if needed, without
			// forcing reactivation.
			UpdateFlowObject(isForceReactivate: false);

			if (Level.CurrentProgressionType == ProgressionType.MainMap || Level.CurrentProgressionType == ProgressionType.RoyalTournament)
			{
				if (!IsEnabledAndUnlocked())
					return _defaultMultiplier;

				if (CurrentFlow == null)
				{
					Log.Error(_logPrefix, "TGFlow instance is null. Can't get current multiplier");
				}
				else if (CurrentFlow.Variables.ContainsKey(FlowVariable_MultiplierValue))
				{
					// A variable of another type, or one with no value, falls through to the
					// default. The 64-bit value is cast to int.
					var flowVariable = CurrentFlow.Variables[FlowVariable_MultiplierValue] as TGInt64Variable;
					if (flowVariable != null)
					{
						if (flowVariable.Value.HasValue)
						{
							return (int)flowVariable.Value.Value;
						}
					}
				}
				else
				{
					Log.Error(_logPrefix, $"Can't find {FlowVariable_MultiplierValue} variable in flow instance");
				}
			}

			return _defaultMultiplier;
		}
	}

	public int CachedMultiplier
	{
		get
		{
			// Outside the main map and royal tournament, the default is returned, but the stored
			// field keeps its value.
			if (Level.CurrentProgressionType == ProgressionType.MainMap || Level.CurrentProgressionType == ProgressionType.RoyalTournament)
			{
				return _cachedMultiplier;
			}

			return _defaultMultiplier;
		}
		private set
		{
			// The change message is broadcast only when the value actually differs.
			if (_cachedMultiplier != value)
			{
				_cachedMultiplier = value;
				SharedCore.Messenger.Broadcast(MessengerEvents.FirstTryMultiplierOnCachedMultiplierValueChanged);
			}
		}
	}

#endregion

	void CacheMultiplier()
	{
		// Assigning through the setter is what triggers the change broadcast.
		CachedMultiplier = CurrentMultiplier;
	}

#region Private functions

/// <summary>
/// Force reactivation applies only to the main map flow; the royal tournament flow is never forced.
/// </summary>
protected void UpdateFlowObject(bool isForceReactivate)
{
	ParseConfig();

	ActivateFlow(_tgFlow, isForceReactivate);
	ActivateFlow(_tgFlowRoyalTournament, isForceReactivate: false);
}

protected void ParseConfig()
{
	// On failure, the node lookup only picks the second error message; the flow field still
	// receives whatever TryGetFlow outputs.
	if (!TGConfig.TryGetFlow(Config_FlowPath, out _tgFlow))
	{
		Log.Error(_logPrefix, "Unable to get flow from \".flow\" at path: " + Config_FlowPath);

		TGConfigNode tgNode = null;
		if (!TGConfig.TryGetNode(Config_FlowPath, out tgNode))
		{
			Log.Error(_logPrefix, "Can't get tg node for flow at path: " + Config_FlowPath);
		}
	}

	if (!TGConfig.TryGetFlow(Config_RoyalTournamentFlowPath, out _tgFlowRoyalTournament))
	{
		Log.Error(_logPrefix, "Unable to get flow from \".rt_flow\" at path: " + Config_RoyalTournamentFlowPath);

		TGConfigNode tgNode = null;
		if (!TGConfig.TryGetNode(Config_RoyalTournamentFlowPath, out tgNode))
		{
			Log.Error(_logPrefix, "Can't get tg node for flow at path: " + Config_RoyalTournamentFlowPath);
		}
	}
}

/// <summary>
/// An inactive flow is activated and subscribed to OnFlowValueChanged. An active flow is
/// reactivated and subscribed again only when forced. Any other state is logged as an error.
/// </summary>
protected virtual void ActivateFlow(TGFlow tgFlow, bool isForceReactivate)
{
	if (tgFlow == null)
	{
		Log.Error(_logPrefix, "Can't activate flow as it is null");
		return;
	}

	// Flows are never activated while the feature is off or locked.
	if (!IsEnabledAndUnlocked())
		return;

	if (tgFlow.State == FlowStateEnum.NotActive)
	{
		var status = tgFlow.Activate(true);
		tgFlow.OnVariableChanged += OnFlowValueChanged;
		Log.Message(_logPrefix, $"Flow activation status: {status}");
	}
	else if (tgFlow.State == FlowStateEnum.Active)
	{
		if (isForceReactivate)
		{
			tgFlow.Reactivate(true);
			tgFlow.OnVariableChanged += OnFlowValueChanged;
		}
	}
	else
	{
		Log.Error(_logPrefix, $"Flow can't be activated, current state is: {tgFlow.State}");
	}

	Logs();
}

private void Logs()
{
	// This always logs the main map flow's attempts variable, even when the royal tournament flow
	// was the one activated.
	Log.Message(_logPrefix, string.Format("Attempts at level {0}", _tgFlow.Variables[AttemptsOnLevel]));
}

void OnMaxCompletedLevelStarted(ProgressionType progressionType)
{
	if (!IsEnabledAndUnlocked())
		return;

	if (progressionType == ProgressionType.MainMap || progressionType == ProgressionType.RoyalTournament)
	{
		CacheMultiplier();
	}
}

/// <summary>
/// Only royal tournament event levels refresh the cache; other event levels are ignored.
/// </summary>
void OnEventLevelStarted(ProgressionType progressionType)
{
	if (progressionType == ProgressionType.RoyalTournament)
	{
		OnMaxCompletedLevelStarted(ProgressionType.RoyalTournament);
	}
}

void WinLossDeterminedEvent(SessionAssistant.GameOverState gameOverState)
{
	if (!IsEnabledAndUnlocked())
		return;

	// Only a failed outcome refreshes the cache; other outcomes leave it unchanged.
	if (gameOverState == SessionAssistant.GameOverState.Failed)
	{
		CacheMultiplier();
	}
}

/// <summary>
/// Only the multiplier variable triggers the broadcast, and the cache is not updated here.
/// </summary>
void OnFlowValueChanged(string valueName)
{
	if (valueName == FlowVariable_MultiplierValue)
	{
		SharedCore.Messenger.Broadcast(MessengerEvents.FirstTryMultiplierOnMultiplierValueChanged);
	}
}

void OnNewMainMapLevelFinished(bool isMainMap)
{
	if (!IsEnabledAndUnlocked())
		return;

	if (isMainMap)
	{
		OnNewLevelFinished(ProgressionType.MainMap);
	}
}

void OnNewLevelFinished(ProgressionType progressionType)
{
	if (!IsEnabledAndUnlocked())
		return;

	if (progressionType == ProgressionType.MainMap || progressionType == ProgressionType.RoyalTournament)
	{
		CreateAndApplyMultiplierBuff();
	}
}

/// <summary>
/// Grants the cached multiplier as a level_reward_multiplier_instant reward. For example, a cached
/// value of 3 grants 3, while a cached value of 1 or less grants nothing.
/// </summary>
void CreateAndApplyMultiplierBuff()
{
	if (CachedMultiplier <= _defaultMultiplier)
	{
		Log.Message(_logPrefix, $"Ignoring multiplier boost creation because multiplier is less equal to {_defaultMultiplier}. Multiplier {CachedMultiplier} ");
		return;
	}

	var newMultiplierRewardData = new RewardData(RewardType.level_reward_multiplier_instant, CachedMultiplier);
	MonoService<RewardAssistant>.Instance.GrantReward(newMultiplierRewardData);
}

#endregion
}
