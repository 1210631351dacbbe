/*
 * Drives a match-three level from start to end as a singleton component. Awake registers the
 * instance as main and subscribes to messenger and buff events, and StartSession and Reset prepare
 * per-level state. GameRoutine then loops the pre-turn, turn and post-turn coroutines until
 * gameOverState leaves None. Swaps, match detection (MatchAnaliz with the static pattern tables),
 * cascades (TurnState and FallAndSpawn) and shuffles all read and write the slots' chips and the
 * shared static busyCount, rnd and scratch arrays. The win and loss paths record stars, scores and
 * analytics data, show end dialogs and route back to a map state chosen by the progression type,
 * while queued instant move buffs are played out before regular play begins.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Berry.Utils;
using SyleRex;
using SyleRex.TG;
using Sirenix.OdinInspector;
using SharedCore.FiniteStateMachine;
using UnityEngine;
using UnityEngine.UI;

public class SessionAssistant : MonoBehaviour, IBuffable
{
	/// <summary>
	/// Count of board work in progress. FallAndSpawn, TurnState, MatchSolutions and WaitForMove
	/// wait or refuse swaps while it is above zero, and CanIWait requires it to be zero.
	/// </summary>
	public static int busyCount;
	public static int scoreC = 10;
	/// <summary>
	/// When true, InitializeRandomGenerator seeds rnd with CustomSeed, so shuffles, CRB placement
	/// and bomb placement repeat from run to run.
	/// </summary>
	public static bool UseSeededRandom = false;
	public static int CustomSeed = 999;

	/// <summary>
	/// Set to the latest instance in Awake. Static code such as Reset, and coroutines that call
	/// main.isChipDestroyPaused, reach the session through it.
	/// </summary>
	public static SessionAssistant main;

	//Not the best sollution but fine for now & had low time-cost.
	[HideInInspector]
	public static bool ShowingWinSequence = false;

	/// <summary>
	/// Request flag consumed once by TurnState or FallAndSpawn, which clear it and call
	/// SlotGravity.Reshading before the next gravity pass.
	/// </summary>
	public static bool ReshadingRequested;
		
	/// <summary>
	/// Instant buffs received through OnInstantBuffApplied, held until ApplyPendingBuffs plays them
	/// and clears the list. IsBuffActive and CountBuffsActive query this list.
	/// </summary>
	private readonly List<BuffDataResponse> _pendingInstantBuffs = new List<BuffDataResponse>();

	/// <summary>
	/// This is the list of buffs that will be counted as starting moves
	/// </summary>
	private readonly HashSet<RewardType> _validBuffs = new HashSet<RewardType>
	{
		RewardType.moves_additive_instant,
		RewardType.moves_additive_duration
	};

	/// <summary>
	/// Level move limit, used as the original value of a moves buff, or -1 when no level profile is
	/// loaded.
	/// </summary>
	private int defaultMovesCount => LevelProfile.Main != null ? LevelProfile.Main.limit : -1;

	private InstantBuffHandler _handler;

	/// <summary>
	/// Created lazily on first read so the handler receives this component as its buffable.
	/// AddBuffListeners, called from Awake, triggers that creation.
	/// </summary>
	public BuffHandlerBase InstantBuffHandler
	{
		get
		{
			if(_handler == null) _handler = new InstantBuffHandler(this);

			return _handler;
		}
	}

	/// <summary>
	/// For a moves buff type, reports the unbuffed move limit and true; any other type gets
	/// defaultValue and false.
	/// </summary>
	public bool TryGetOriginalBuffableValue(RewardType buff, out float value, float defaultValue = 0)
	{
		if(IsValidBuff(buff))
		{
			value = defaultMovesCount;
			return true;
		}

		value = defaultValue;
		return false;
	}

	/// <summary>
	/// Delegates to the handler, which owns the buffed figure.
	/// </summary>
	public bool TryGetFinalBuffableValue(RewardType buff, out float value, float defaultValue = 0)
	{
		return InstantBuffHandler.TryGetFinalBuffableValue(buff, out value, defaultValue);
	}

	public bool CanDisplayBuff(RewardType buff)
	{
		return IsValidBuff(buff);
	}

	/// <summary>
	/// The icon name is the enum name of the buff type; non-moves types give null and false.
	/// </summary>
	public bool TryGetBuffIconName(RewardType buff, out string name)
	{
		if(IsValidBuff(buff))
		{
			name = buff.ToString();
			return true;
		}

		name = null;
		return false;
	}

	public bool TryGetBuffIconPrefab(RewardType buff, out GameObject prefab)
	{
		prefab = null;
		return false;
	}

	public bool IsEligibleForBuff()
	{
		//buffs will be applied after the level scene is loaded;
		//we will never load into a session is we're not meant to apply these buffs
		return true;
	}

	/// <summary>
	/// True if any queued buff response has the given type. The queue empties at the end of
	/// ApplyPendingBuffs, so this turns false once buffs have played.
	/// </summary>
	public bool IsBuffActive(RewardType buffType)
	{
		return _pendingInstantBuffs.Any(buff => buff.BuffType == buffType);
	}

	public int CountBuffsActive(RewardType buffType)
	{
		return _pendingInstantBuffs.Count(buff => buff.BuffType == buffType);
	}

	private bool IsValidBuff(RewardType buff)
	{
		return _validBuffs.Contains(buff);
	}

	private void OnInstantBuffApplied(BuffDataResponse response)
	{
		_pendingInstantBuffs.Add(response);
	}

	/// <summary>
	/// Plays queued buffs in order. Each buff is handed to the handler, whose callback delivers a
	/// float delta rounded up with CeilToInt, and the coroutine polls every frame until that value
	/// arrives. Move buffs are only summed, then shown as one animation using the last move buff's
	/// assets: deltas 2.2 and 3 become 3 + 3 = 6 and a single "+6". Other buff types animate one by
	/// one. The list is cleared only after every animation has finished.
	/// </summary>
	private IEnumerator ApplyPendingBuffs()
	{
		if(_pendingInstantBuffs.Count < 1)
			yield break;

		int stackedMoves = 0;
		BuffDataResponse? cachedMovesData = null;

		foreach(BuffDataResponse data in _pendingInstantBuffs)
		{
			// A shared holder lets the callback hand its value back to this coroutine; null means
			// the handler has not answered yet.
			var amount = new SharedCore.ReferenceValue<int?>();
			InstantBuffHandler.OnBuffApplied(data, targetsDelta => amount.Value = Mathf.CeilToInt(targetsDelta));

			while(amount.Value == null)
				yield return null;

			if(data.BuffType == RewardType.moves_additive_instant || data.BuffType == RewardType.moves_additive_duration)
			{
				stackedMoves += amount.Value.Value;
				cachedMovesData = data;
				continue;
			}

			yield return StartCoroutine(DoBuffAnimation(data, amount.Value.Value));
		}

		// stackedMoves stays 0 when no move buff arrived or every delta rounded to 0, and then
		// cachedMovesData is never read.
		if(stackedMoves > 0)
		{
			yield return StartCoroutine(DoBuffAnimation(cachedMovesData.Value, stackedMoves));
		}

		_pendingInstantBuffs.Clear();
	}


	/// <summary>
	/// Only move buffs have an animation; other types fall straight through to onFinished.
	/// </summary>
	private IEnumerator DoBuffAnimation(BuffDataResponse data, int buffedAmount, Action onFinished = null)
	{
		if(data.BuffType == RewardType.moves_additive_instant || data.BuffType == RewardType.moves_additive_duration)
		{
			yield return StartCoroutine(PlayMovesBuffAnimation(data.Assets, buffedAmount));
		}

		onFinished?.Invoke();
	}

	/// <summary>
	/// Spawns the buff's intro prefab under the UI canvas, writes the amount as "+N" into its first
	/// TextMeshPro child, and waits for the flying-moves routine to finish. The asset data is cast
	/// to InLevelBuffAssetData.
	/// </summary>
	private IEnumerator PlayMovesBuffAnimation(BuffAssetData data, int buffedAmount)
	{
		if(ContentAssistant.main == null)
		{
			Debug.LogError("ContentAssistant.main == null");
			yield break;
		}

		var assets = (InLevelBuffAssetData)data;
		GameObject effect = ContentAssistant.main.LoadAndInstantiateResource(assets.IntroAnimation);

		effect.transform.SetParent(UIAssistant.main._parentCanvas.transform);
		effect.transform.localScale = Vector3.one;

		var tmp = effect.GetComponentInChildren<TMPro.TextMeshProUGUI>();
		tmp.text = "+" + buffedAmount;

		yield return StartCoroutine(PGB3Moves.FlyPlusMoves(effect, buffedAmount));
	}


	/// <summary>
	/// Registers OnInstantBuffApplied for each type in _validBuffs. RemoveBuffListeners undoes the
	/// same set and also unregisters the handler.
	/// </summary>
	private void AddBuffListeners()
	{
		foreach(RewardType type in _validBuffs)
		{
			InstantBuffHandler.AddListener(type, OnInstantBuffApplied);
		}
	}

	private void RemoveBuffListeners()
	{
		foreach(RewardType type in _validBuffs)
		{
			InstantBuffHandler.RemoveListener(type, OnInstantBuffApplied);
		}
		InstantBuffHandler.UnregisterHandler();
	}

	/// <summary>
	/// Counts only moves_additive_instant entries, not duration move buffs.
	/// </summary>
	public int GetPendingInstantMovesCount()
	{
		return _pendingInstantBuffs.Count(b => b.BuffType == RewardType.moves_additive_instant);
	}

	/// <summary>
	/// True while WaitForMove polls for a swap. GameRoutine clears it at start and again after each
	/// PreTurnState.
	/// </summary>
	public bool IsWaitingForMove {
		get;
		private set;
	}

	/// <summary>
	/// The setter refreshes the moves display whenever MovesArea.main exists, so every decrement in
	/// WaitForMove and BurnLastMovesToPowerups shows at once.
	/// </summary>
	public int movesCount
	{
		get
		{
			return _movesCount;
		}
		set
		{
			_movesCount = value;
			if (MovesArea.main != null)
			{
				MovesArea.main.Refresh(true);
			}
		}
	}

	public int MovesTaken
	{
		get;
		private set;
	}

	public int Match3Count
	{
		get;
		private set;
	}

	public int Match4Count
	{
		get;
		private set;
	}

	public int MatchTlCount
	{
		get;
		private set;
	}

	public int Match5Count
	{
		get;
		private set;
	}

	public int DirectMatchCount
	{
		get;
		private set;
	}

	public int CascadeMatchCount
	{
		get;
		private set;
	}

	public int ShuffleCount
	{
		get;
		private set;
	}

	/// <summary>
	/// Each assignment also writes the static RecentlyPlayedLevelState, so the outcome of the last
	/// level stays readable after this session resets.
	/// </summary>
	GameOverState gameOverState
	{
		get
		{
			return _gameOverState;
		}
		set
		{
			_gameOverState = value;
			RecentlyPlayedLevelState = value;
		}
	}

	/// <summary>
	/// THis flag is reset to false on Reset
	/// If true, the board has ended and the player has passed the level.
	/// </summary>
	public bool LastLevelAttemptSuccessful
	{
		get;
		private set;
	}

	/// <summary>
	/// This reference to a level profile is NOT reset on Reset
	/// If not null, the last level this player attempted was successful
	/// </summary>
	public LevelProfile LastSuccessfulLevel
	{
		get;
		private set;
	}

	/// <summary>
	/// Session flag for exit handling, set by StartSession and cleared by DoExitSessionAssistant.
	/// It is separate from the public isPlaying field, which tracks whether the board is live.
	/// </summary>
	private bool _isPlaying;

	public bool IsPlaying
	{
		get { return this._isPlaying; }
		private set { this._isPlaying = value; }
	}

	public static GameOverState RecentlyPlayedLevelState = GameOverState.None;

	GameOverState _gameOverState;

	/// <summary>
	/// Sorts combinations by ascending priority so MatchSolutions tries the lowest priority numbers
	/// first when picking a special chip; priorities 3, 1, 2 become 1, 2, 3.
	/// </summary>
	void Awake()
	{
		Log.Message("AWAKE FROM THE DEEP!  " + GetType() +"  " +name);
		main = this;
		combinations.Sort(delegate(Combinations a, Combinations b)
		{
			if (a.priority < b.priority)
			{
				return -1;
			}
			if (a.priority > b.priority)
			{
				return 1;
			}
			return 0;
		});
		AddListeners();
	}

	/// <summary>
	/// Mirrors AddListeners so a destroyed instance receives no further messenger or buff
	/// callbacks.
	/// </summary>
	private void OnDestroy()
	{
		RemoveListeners();
	}

	/// <summary>
	/// These subscriptions last for the component's lifetime, not per level. Both
	/// OnRequestExtendedBoostsIntroAdded overloads are bound here: one collects intro coroutines,
	/// the other collects reward lists.
	/// </summary>
	void AddListeners()
	{
		SharedCore.Messenger.AddListener<IEnumerator> (IBoostAdditionBehaviourEvents.OnAdditionalBoostIntroAdded, OnRequestExtendedBoostsIntroAdded);
		SharedCore.Messenger.AddListener<List<RewardData>> (IBoostAdditionBehaviourEvents.OnAdditionalBoostAdded, OnRequestExtendedBoostsIntroAdded);
		SharedCore.Messenger.AddListener (MessengerEvents.GameFlow.OnLevelLoadRequest, LoadLevel);
		SharedCore.Messenger.AddListener (MessengerEvents.SessionAssistant.SessionAssistantExitRequst, OnSessionAssistantExitRequst);
		SharedCore.Messenger.AddListener(MessengerEvents.GameFlow.LTLEMapLoadReguest, LoadLTLEMap);
		SharedCore.Messenger.AddListener(MessengerEvents.GameFlow.SLTLEMapLoadReguest, LoadSLTLEMap);
		SharedCore.Messenger.AddListener(MessengerEvents.GameFlow.SCCEMapLoadReguest, LoadSCCMap);
		SharedCore.Messenger.AddListener(MessengerEvents.GameFlow.RoyalTournamentLoadRequest, ChangeStateToRoyalTournament);
		SharedCore.Messenger.AddListener(MessengerEvents.GameFlow.OnLoadIntoMainMapRequest, OnLoadIntoMainMapRequest);

		AddBuffListeners();
	}

	void RemoveListeners()
	{
		SharedCore.Messenger.RemoveListener<IEnumerator> (IBoostAdditionBehaviourEvents.OnAdditionalBoostIntroAdded, OnRequestExtendedBoostsIntroAdded);
		SharedCore.Messenger.RemoveListener<List<RewardData>> (IBoostAdditionBehaviourEvents.OnAdditionalBoostAdded, OnRequestExtendedBoostsIntroAdded);
		SharedCore.Messenger.RemoveListener(MessengerEvents.GameFlow.OnLevelLoadRequest, LoadLevel);
		SharedCore.Messenger.RemoveListener(MessengerEvents.SessionAssistant.SessionAssistantExitRequst, OnSessionAssistantExitRequst);
		SharedCore.Messenger.RemoveListener(MessengerEvents.GameFlow.LTLEMapLoadReguest, LoadLTLEMap);
		SharedCore.Messenger.RemoveListener(MessengerEvents.GameFlow.SLTLEMapLoadReguest, LoadSLTLEMap);
		SharedCore.Messenger.RemoveListener(MessengerEvents.GameFlow.SCCEMapLoadReguest, LoadSCCMap);
		SharedCore.Messenger.RemoveListener(MessengerEvents.GameFlow.RoyalTournamentLoadRequest, ChangeStateToRoyalTournament);
		SharedCore.Messenger.RemoveListener(MessengerEvents.GameFlow.OnLoadIntoMainMapRequest, OnLoadIntoMainMapRequest);

		RemoveBuffListeners();
	}

	public List<SessionAssistant.Combinations> combinations = new List<SessionAssistant.Combinations>();

	public List<SessionAssistant.ChipInfo> chipInfos = new List<SessionAssistant.ChipInfo>();

	public List<SessionAssistant.BlockInfo> blockInfos = new List<SessionAssistant.BlockInfo>();

	public List<SessionAssistant.BlockInfo> blockTopInfos = new List<SessionAssistant.BlockInfo>();

	public List<SessionAssistant.BlockInfo> blockBottomInfos = new List<SessionAssistant.BlockInfo>();

	/// <summary>
	/// Filled and sorted in StartSession; FallAndSpawn updates them in that order every frame.
	/// </summary>
	protected SlotGravity[] gravitySlots;
	protected SlotGenerator[] generatorSlots;

	/// <summary>
	/// Static, but works on main, so Awake must already have run. LevelProfile.Main must also be
	/// loaded, because the move limit and collection targets come from it. Every level target gets
	/// a zero count so later indexer reads of collectionTargetCounts find a key. Completion state
	/// compares the player's progress with this level: on the main map, current level 12 and this
	/// level 10 give CompletedPriorToCurrentGame.
	/// </summary>
	public static void Reset()
	{

		ShowingWinSequence = false;
		main.stars = 0;
		main.hintEventCount = 0;
		main.matchCount = 0;
		main.lastMovementId = 0;
		main.swapEvent = 0;
		main.score = 0;
		main.extraMovesScore = 0;
		main.Match3Count = 0;
		main.Match4Count = 0;
		main.Match5Count = 0;
		main.MatchTlCount = 0;
		main.DirectMatchCount = 0;
		main.CascadeMatchCount = 0;
		main.MovesTaken = 0;
		main.ShuffleCount = 0;
		main.isPlaying = false;
		main.gameOverState = GameOverState.None;
		main.movesCount = LevelProfile.Main.limit;
		main.countOfEachTargetCount = new int[ProjectParameters.ColorCount];
		main.startTurnWithBoost = false;
		main.isShuffleFailed = false;
		main.collectionTargetCounts.Clear();
		var collectionTargets = LevelProfile.Main.GetCollectionTargets();
		foreach (CollectionTargetData t in collectionTargets)
		{
			main.collectionTargetCounts[t.type] = 0;
		}
		main.dailyCollectionQuestCount = 0;
		main.lastBubbleSpawnTurn = 1;//this line makes default bubble interval works on 2.
		main.totalBubbleCount = 0;
		main.fieldBubbleCount = 0;
		main.chipDestroyPauseCount = 0;
		main.blockAnimationPriority.Clear();
		main.CRBUsedAmount = 0;
		main.CRBColorBombsActive = 0;
		main.CRBLineClearsActive = 0;
		main.CRBEnchantementPotionsActive = 0;
		main.hintCoroutine = null;
		// GameplayData is cleared before it is refilled, so values from the previous attempt
		// cannot leak into this one's report.
		GameplayData.Instance.Clear();
		GameplayData.Instance.LevelId = LevelProfile.Main.level;
		GameplayData.Instance.CollectionTargetData = LevelProfile.Main.GetCollectionTargets();
		
		if (Level.CurrentProgressionType == ProgressionType.MainMap)
		{
			GameplayData.Instance.AlreadyEarnedStarCount = UserData.GetStarCount(LevelProfile.Main.level);
			GameplayData.Instance.LevelCompletionState = ApiManager.Instance.CurrentLevel > LevelProfile.Main.level ? 
				LevelCompletionState.CompletedPriorToCurrentGame : 
				LevelCompletionState.NotCompleted;
		}
		else
		{
			// A null event means the event ended before play; stars and completion then fall back
			// to 0 and NotCompleted.
			LimitedTimeEventAssistant.EventBase eventForProgression = Level.ActiveEventForProgression(Level.CurrentProgressionType);

			//Event end before player can play the level;
			if (eventForProgression == null)
			{
				LimitedTimeEventAssistant.EventBase e = LimitedTimeEventAssistant.Instance.GetEvent(Level.EventTypeForProgression(Level.CurrentProgressionType));
				if(e == null)
				{
					Debug.LogError("No event found for level progression type:" + Level.CurrentProgressionType);
				}

				GameplayData.Instance.AlreadyEarnedStarCount = 0;
				GameplayData.Instance.LevelCompletionState = LevelCompletionState.NotCompleted;
			}
			else
			{
				GameplayData.Instance.AlreadyEarnedStarCount = UserData.GetStarsForEventLevel(eventForProgression.Id, LevelProfile.Main.level);
				int currentLevel = ApiManager.Instance.GetLTLECurrentLevel(eventForProgression.Id);
				GameplayData.Instance.LevelCompletionState = currentLevel > LevelProfile.Main.level ?
					LevelCompletionState.CompletedPriorToCurrentGame :
					LevelCompletionState.NotCompleted;
			}
		}

		FieldAssistant.main.StartCoroutine(WaitForFieldThenSetData());//new field may load and creates new fieldbehaviour (currently its cached value will be lost). 

		Bush.Reset();		
	}

	/// <summary>
	/// Polls every frame until the field exists, then snapshots the level start data from it.
	/// </summary>
	static IEnumerator WaitForFieldThenSetData()
	{
		while(FieldAssistant.main.field == null)
		{
			yield return null;
		}

		GameplayData.Instance.SetLevelStartData(LevelProfile.Main, FieldAssistant.main.field);
	}
	
	/// <summary>
	/// Records the current swap count as the turn of the last bubble spawn.
	/// </summary>
	public void SetLastBubbleSpawnTurn()
	{
		lastBubbleSpawnTurn = swapEvent;
	}
	
	/// <summary>
	/// Pauses nest as a counter: two PauseChipDestroy calls and one ResumeChipDestroy leave
	/// destruction paused until the second resume.
	/// </summary>
	public void PauseChipDestroy()
	{
		chipDestroyPauseCount++;
	}
	
	public void ResumeChipDestroy()
	{
		chipDestroyPauseCount--;
	}
	
	/// <summary>
	/// Pauses for the given number of seconds through a coroutine on this component, which resumes
	/// when the wait ends.
	/// </summary>
	public void PauseChipDestroyFor(float seconds)
	{
		StartCoroutine(PauseChipDestroyForRoutine(seconds));
	}
	
	IEnumerator PauseChipDestroyForRoutine(float seconds)
	{
		PauseChipDestroy();
		yield return new WaitForSeconds(seconds);
		ResumeChipDestroy();
	}
	
	public bool isChipDestroyPaused()
	{
		return chipDestroyPauseCount > 0;
	}

	/// <summary>
	/// Overwrites any earlier priority for the chip.
	/// </summary>
	public void SetBlockAnimationPriority(Chip chip, int priority)
	{
		blockAnimationPriority[chip] = priority;
	}

	public void SetBlockAnimationPriority(List<Chip> chips, int priority)
	{
		if(chips == null)
			return;

		foreach(var chip in chips)
		{
			blockAnimationPriority[chip] = priority;
		}
	}

	/// <summary>
	/// Chips with no stored priority report 0.
	/// </summary>
	public int GetBlockAnimationPriority(Chip chip)
	{
		if(blockAnimationPriority.ContainsKey(chip))
		{
			var p = blockAnimationPriority[chip];
			return p;
		}
		return 0;
	}

	/// <summary>
	/// Returns the highest stored priority among the chips, or 0 for a null, empty or unregistered
	/// list. Priorities 2 and 5 plus one unregistered chip give 5.
	/// </summary>
	public int GetBlockAnimationPriority(List<Chip> chips)
	{
		int max = 0;
		if(chips == null)
			return max;
		foreach(var chip in chips)
		{
			if(blockAnimationPriority.ContainsKey(chip))
			{
				var p = blockAnimationPriority[chip];
				if(p > max)
					max = p;
			}
		}
		return max;
	}

	/// <summary>
	/// Removing a chip that has no entry changes nothing.
	/// </summary>
	public void ClearBlockAnimationPriority(Chip chip)
	{
		blockAnimationPriority.Remove(chip);
	}

	public void ClearBlockAnimationPriority(List<Chip> chips)
	{
		if(chips == null)
			return;

		foreach(var chip in chips)
		{
			blockAnimationPriority.Remove(chip);
		}
	}

	public void MixChips(Chip a, Chip b)
	{
	}

	/// <summary>
	/// Returns to the field dialog and clears wait, which releases the out-of-moves loop in
	/// CheckRemainingMoves.
	/// </summary>
	public void Continue()
	{
		UIAssistant.Instance.ShowDialog("Field");
		wait = false;
	}

	/// <summary>
	/// After out of moves: adds the instant buffs granted meanwhile (moves from a video), then
	/// play goes on.
	/// </summary>
	/// <summary>
	/// After a super storm has struck: once the chips it destroyed are gone, the board falls and
	/// settles.
	/// </summary>
	public IEnumerator FinishSuperStormStep()
	{
		// Yields one frame, then waits out any chip destroy pause. TurnState(false, false) then
		// skips match checking only on its first pass and leaves input alone, so later cascades
		// still resolve.
		yield return null;
		while (isChipDestroyPaused())
		{
			yield return null;
		}
		yield return StartCoroutine(TurnState(false, false));
	}

	/// <summary>
	/// Continue runs only after ApplyPendingBuffs has finished every animation, so the out-of-moves
	/// wait ends with the new move count already in place.
	/// </summary>
	public void ApplyPostGameInstantBuffsAndUnpause()
	{
		StartCoroutine(ApplyPostGameInstantBuffsAndUnpauseRoutine());
	}

	private IEnumerator ApplyPostGameInstantBuffsAndUnpauseRoutine()
	{
		yield return StartCoroutine(ApplyPendingBuffs());
		Continue();
	}

	/// <summary>
	/// Ignored while UI animations run. The routine goes through QuitCoroutine with its delay, so
	/// the failure broadcast and lose popup run before the next main map level loads.
	/// </summary>
	public void PlayNextLevel()
	{
		if (UIAssistant.animationCount > 0)
		{
			return;
		}
		StartCoroutine(PlayLevelRoutine(LevelProfile.Main.level + 1));
	}

	private IEnumerator PlayLevelRoutine(int level)
	{
		yield return StartCoroutine(QuitCoroutine(true));
		
		while (UIAssistant.animationCount > 0)
		{
			yield return 0;
		}
		
		Level.LoadAndStartMainMapLevel(level);
	}

	public void RestartLevel()
	{
		StartCoroutine(RestartLevelRoutine());
	}

	public void ReloadEditorLevel()
	{
		StartCoroutine(ReloadEditorLevelRoutine());
	}

	/// <summary>
	/// The main map never expires; an event progression counts as expired once no active event maps
	/// to it.
	/// </summary>
	public bool IsPlayingExpiredEvent()
	{
		//if we are not playing the main map event, check to see if that event is still active
		if(Level.CurrentProgressionType != ProgressionType.MainMap)
		{
			LimitedTimeEventAssistant.EventBase eventOfCurrentLevel = Level.ActiveEventForProgression(Level.CurrentProgressionType);

			return eventOfCurrentLevel == null;
		}

		return false;
	}

	public void TurnOffBakedBackdrop(bool onlyIfEnabled = false)
	{
		if (GraphicsHelper.CheckUseBackgroundBake && BakeBackground.Instance != null)
		{
			BakeBackground.Instance.DeActivateBackRender(onlyIfEnabled);
		}
	}

	/// <summary>
	/// Expired events leave the session instead of reloading. When the notification dialog is due,
	/// its counter is reset, the shown count rises, data is saved, and the restart waits until the
	/// player closes the dialog. The reload message is broadcast only after UI animations settle.
	/// </summary>
	private IEnumerator RestartLevelRoutine()
	{
		if(IsPlayingExpiredEvent())
		{
			// Started on CharmKing.Instance so the StopAllCoroutines call inside
			// DoExitSessionAssistant, which targets this component, does not end it.
			CharmKing.Instance.StartCoroutine(DoExitSessionAssistant());
			yield break;
		}

		if (Game3Utility.CheckNotificationPermissionDialogue(LevelProfile.Main.level, false))
		{
			ApiManager.Instance.NotificationDialogueCounter = 0;
			ApiManager.Instance.NotificationDialogueShownCount++;
			ApiManager.Instance.SaveLocal();

			UIAssistant.main.ShowDialog("NotificationPermissionDialog");

			while (UIAssistant.main.CurrentDialogName == "NotificationPermissionDialog")
			{
				yield return new WaitForSeconds(0.1f);
			}

			UIAssistant.main.ShowDialog("Field");
		}

		while (UIAssistant.animationCount > 0) {
			yield return null;
		}
		
		SharedCore.Messenger.Broadcast("MessengerEvents.GameplayLoadLevel");
	}

	/// <summary>
	/// Turns off the baked backdrop before asking for a fresh level load.
	/// </summary>
	private IEnumerator ReloadEditorLevelRoutine()
	{
		while(UIAssistant.animationCount > 0)
		{
			yield return null;
		}

		TurnOffBakedBackdrop();
		SharedCore.Messenger.Broadcast(MessengerEvents.GameFlow.OnLevelLoadRequest);
	}
	
	/// <summary>
	/// Replaces the shared static rnd used by shuffles, CRB placement and bomb placement.
	/// </summary>
	public void InitializeRandomGenerator()
	{
		if (UseSeededRandom)
		{
			rnd = new System.Random(CustomSeed);
		}
		else
		{
			rnd = new System.Random();
		}
	}
	
	/// <summary>
	/// Resets the charm state for every session; only main map levels can then select a charm.
	/// Unknown or empty charm ids leave the type at NONE, so IncrementCollectionCount counts no
	/// charm pieces.
	/// </summary>
	public void InitializeCharmBraceletCollectionValues()
	{
		SessionAssistant.CurrentBraceletCharmType = CollectionType.NONE;
		SessionAssistant.TemporaryCharmCollectionCount = 0;
		if (Level.CurrentProgressionType != ProgressionType.MainMap)
		{
			return;
		}
		
		string activeCharmForLevel = ChallengeEventAssistant.Instance.ActiveCharmForLevel(LevelProfile.Main.level);

		if (!string.IsNullOrEmpty(activeCharmForLevel))
		{
			switch (activeCharmForLevel)
			{
				case "piece_bean":
					SessionAssistant.CurrentBraceletCharmType = CollectionType.Bean;
					break;
				case "piece_butterfly":
					SessionAssistant.CurrentBraceletCharmType = CollectionType.Butterfly;
					break;
				case "piece_cloud":
					SessionAssistant.CurrentBraceletCharmType = CollectionType.Cloud;
					break;
				case "piece_crystal":
					SessionAssistant.CurrentBraceletCharmType = CollectionType.Crystal;
					break;
				case "piece_honey":
					SessionAssistant.CurrentBraceletCharmType = CollectionType.Honey;
					break;
				case "piece_feather":
					SessionAssistant.CurrentBraceletCharmType = CollectionType.Feather;
					break;
				case "piece_mushroom":
					SessionAssistant.CurrentBraceletCharmType = CollectionType.Mushroom;
					break;
			}
		}
	}

	/// <summary>
	/// On cloudy climb levels, stores the event's current level, restarts the event's progress at 1
	/// and saves right away. It uses the skinnable event when no plain cloudy climb event exists.
	/// </summary>
	private void InitializeCloudyClimbProgressCache()
	{
		if(Level.CurrentProgressionType == ProgressionType.CloudyClimb || Level.CurrentProgressionType == ProgressionType.SkinnableCloudyClimb)
		{
			LimitedTimeEventAssistant.EventBase e = LimitedTimeEventAssistant.Instance.GetEvent(LimitedTimeEventAssistant.EventType.CloudyClimb);

			if (e == null)
			{
				e = LimitedTimeEventAssistant.Instance.GetEvent(LimitedTimeEventAssistant.EventType.SkinnableCloudyClimb);
			}

			CurrentCloudyClimbLevel = ApiManager.Instance.GetLTLECurrentLevel(e.Id);
			ApiManager.Instance.SetLTLECurrentLevel(e.Id, 1);//Start a new LTLE with this and Reset it back to CurrentCloudyClimbLevel val once LTLE has ended.
			ApiManager.Instance.SaveLocal();
		}
	}

	/// <summary>
	/// StopAllCoroutines ends anything left from a prior session before setup begins. The
	/// notification counter advances only past the configured level and only once the dialog has
	/// been shown at least once. Gravity and generator slots are sorted by row, then column, so
	/// (2,0) comes before (0,1) because y is compared first.
	/// </summary>
	public void StartSession(FieldTarget sessionType, Limitation limitationType)
	{
		IsPlaying = true;
		levelsStarted++;
		StopAllCoroutines();
		InitializeCharmBraceletCollectionValues();
		InitializeCloudyClimbProgressCache();//if playing within the current cloudy climb, cache current cloudy climb level progress, so we can return them back at the end of the event

		MonoSingleton<SessionsDaysPlanningTracking>.Instance.IncreaseTrackingValue("games_played", false);
		MonoSingleton<SessionsDaysPlanningTracking>.Instance.IncreaseGamesPlayedCountByLevel(LevelProfile.Main.level.ToString());
		
		if(ApiManager.Instance.CurrentLevel > JALDATIX.Config.Instance.notificationPermissionLevel)
		{
			if (ApiManager.Instance.NotificationDialogueShownCount > 0)
			{
				ApiManager.Instance.NotificationDialogueCounter++;
			}
		}

		gravitySlots = FindObjectsOfType<SlotGravity>();
		Array.Sort(gravitySlots, (a, b) =>
		{
			if (a.slot.coord.y == b.slot.coord.y)
			{
				return a.slot.coord.x.CompareTo(b.slot.coord.x);
			}
			return a.slot.coord.y.CompareTo(b.slot.coord.y);
		});

		generatorSlots = FindObjectsOfType<SlotGenerator>();
		Array.Sort(generatorSlots, (a, b) =>
		{
			if (a.slot.coord.y == b.slot.coord.y)
			{
				return a.slot.coord.x.CompareTo(b.slot.coord.x);
			}
			return a.slot.coord.y.CompareTo(b.slot.coord.y);
		});

		// Reports the level start to the analytics helper when one exists.
		if (KochavaHelper.Instance)
		{
			KochavaHelper.Instance.kochavaSendLevelStart(LevelProfile.Main.level);
		}

		GraphicsHelper.Instance.PrepareForBakedUnfade();

		// Cleared here and set only by the win paths, so a new attempt starts out unsuccessful.
		LastLevelAttemptSuccessful = false;
	}

	public void StartGameRoutine()
	{
		StartCoroutine(GameRoutine());
	}
	
	void EndSession()
	{
		//Kochava - Level End
		if (KochavaHelper.Instance)
		{
			KochavaHelper.Instance.kochavaLevelEnd(LevelProfile.Main.level);
		}
	}

	/// <summary>
	/// Top-level loop. PreGameState runs once, and each pass of the loop is one player turn. The
	/// loop exits only when a state sets gameOverState to Failed or Succeeded, after which
	/// PostGameState handles the result.
	/// </summary>
	IEnumerator GameRoutine()
	{
		// A level quit while it waited for a move left the flag set.
		IsWaitingForMove = false;
		ControlAssistant.main.EnableAllInput(false);

		yield return StartCoroutine(PreGameState());
		while (gameOverState == GameOverState.None)
		{
			yield return StartCoroutine(PreTurnState());
			IsWaitingForMove = false;
			yield return StartCoroutine(TurnState(true));
			yield return StartCoroutine(PostTurnState());
		}
		yield return StartCoroutine(PostGameState());
	}

	/// <summary>
	/// Order matters: board behaviours act first, then the shuffle makes sure a move exists, then
	/// remaining moves are checked, and only then do the hint timer and the move wait start. A
	/// failed shuffle shows the lose popup at once and leaves the state early.
	/// </summary>
	IEnumerator PreTurnState()
	{
		Debug.Log("<color=green>[STATE]\t</color>PreTurnState");
		yield return StartCoroutine(NewTurnActions());
		yield return StartCoroutine(Shuffle(false));
		if (isShuffleFailed)
		{
			isShuffleFailed = false;
			ShowLosePopup();
			yield break;
		}
		yield return StartCoroutine(CheckRemainingMoves());
		if (gameOverState.Equals(GameOverState.Failed))
		{//Seems that isShuffleFailed flag not always effective...
			yield break;
		}
		StartHint();
		yield return StartCoroutine(WaitForMove());
	}

	/// <summary>
	/// Delay QuitCoroutine waits before the lose popup when the quit is not instant.
	/// </summary>
	public float WaitBeforeShowLosePopup = 1f;

	/// <summary>
	/// Does nothing while moves remain. Otherwise it broadcasts out of moves, shows the offer after
	/// half a second, and parks on wait until Continue clears it. If the player still has 0 moves
	/// after that, the level fails.
	/// </summary>
	IEnumerator CheckRemainingMoves()
	{
		Debug.Log("<color=green>[STATE]\t</color>\tCheckRemainingMoves");
		if (movesCount <= 0)
		{
			SharedCore.Messenger.Broadcast("SessionAssistantEvents.OutOfMovesEvent");
			ControlAssistant.main.EnableUIInput(false);
			yield return new WaitForSeconds(0.5f);
			OutOfMovesAssistant.Instance.ShowOutOfMoves();
			ControlAssistant.main.EnableUIInput(true);
			wait = true;
			while (wait)
			{
				yield return null;
			}
			if (movesCount <= 0)
			{
				gameOverState = GameOverState.Failed;
				yield break;
			}
		}
	}

	/// <summary>
	/// Polls one frame at a time. A started boost or a skipped tutorial step leaves without a swap,
	/// and the skip also counts a swap event. A candidate move must pass every guard (busyCount,
	/// destroying, busy, swappability, blocking blocks), or the loop waits for another move.
	/// </summary>
	IEnumerator WaitForMove()
	{
		IsWaitingForMove = true;

		Debug.Log("<color=green>[STATE]\t</color>\tWaitForMove");
		while (true)
		{
			yield return null;

			if (startTurnWithBoost)
			{
				yield return null;
				yield break;
			}
			if (skipTutStep)
			{
				swapEvent++;
				StopHint();
				yield break;
			}
			Move move;
			if (isAutoplay)
			{
				// Autoplay sorts by potential in ascending order and takes the last entry, the
				// strongest move; when no move is found it keeps waiting.
				List<Move> lms = FindMoves().OrderBy(m => m.potencial).ToList();
				if (lms.Count > 0)
				{
					move = lms[lms.Count - 1];
				}
				else
				{
					continue;
				}
			}
			else
			{
				move = ControlAssistant.main.CheckMove();
				if (move == null && !skipTutStep)
				{
					continue;
				}
			}

			StopHint();

			Chip a = Slot.GetSlot(move.from).chip;
			Slot bSlot = Slot.GetSlot(move.to);
			if (bSlot == null) continue;
			Chip b = bSlot.chip;

			if (busyCount > 0)
			{
				continue;
			}
			if (!a || !b)
			{
				continue;
			}
			if (a.Destroying || b.Destroying)//CK-5296
			{
				continue;
			}
			if (a.busy || b.busy)
			{
				continue;
			}
			if (!a.logic.IsSwappable() || !b.logic.IsSwappable())
			{
				continue;
			}
			if ((a.slot.block && a.slot.block.ShouldBlockSwap()) ||
			    (b.slot.block && b.slot.block.ShouldBlockSwap()))
			{
				continue;
			}
			if ((a.slot.blockTop && a.slot.blockTop.ShouldBlockSwap()) ||
			    (b.slot.blockTop && b.slot.blockTop.ShouldBlockSwap()))
			{
				continue;
			}
			
			int movement = 0;

			Vector3 posA = a.slot.transform.position;
			Vector3 posB = b.slot.transform.position;

			float progress = 0f;
			float time = 0f;

			// Marks both chips busy so other board logic leaves them alone during the swap
			// animation.
			a.busy = true;
			b.busy = true;
			AudioAssistant.Shot("SwapSuccess");

			// Eased interpolation over swap_duration. progress counts real time and is reused
			// below to run the animation backwards from where it stopped.
			while (progress < ProjectParameters.main.swap_duration && !skipTutStep)
			{
				time = EasingFunctions.easeInOutQuad(progress / ProjectParameters.main.swap_duration);
				a.transform.position = Vector3.Lerp(posA, posB, time);
				b.transform.position = Vector3.Lerp(posB, posA, time);
				progress += Time.deltaTime;
				yield return null;
			}

			a.transform.position = posB;
			b.transform.position = posA;

			a.movementID = GetMovementID();
			b.movementID = GetMovementID();

			Slot slotA = a.slot;
			Slot slotB = b.slot;

			// Slots are exchanged before analysis so MatchAnaliz sees the board as it is after the
			// swap.
			slotB.chip = a;
			slotA.chip = b;

			movement++;
			int count = 0;
			Solution s = MatchAnaliz(slotA);

			if (s != null) count += s.count;
			
			s = MatchAnaliz(slotB);

			if (s != null) count += s.count;
			
			// A swap stands if it makes any match or pairs a CRB chip with a partner it accepts;
			// otherwise it is undone.
			if(count == 0 && !skipTutStep && !CRBCheck(a,b))
			{
				Debug.Log("[CKUP-904] SessionAssistant.WaitForMove swap failed");
				
				//Reset CAS autoplay as we have failed a swap;
				isAutoplay = false;

				AudioAssistant.Shot("SwapFailed");
				
				// Runs the same easing backwards by counting progress down to 0, then snaps both
				// chips back and restores slot ownership. The failed swap costs no move but still
				// advances hintEventCount and restarts the hint.
				while (progress > 0f)
				{
					time = EasingFunctions.easeInOutQuad(progress / ProjectParameters.main.swap_duration);
					a.transform.position = Vector3.Lerp(posA, posB, time);
					b.transform.position = Vector3.Lerp(posB, posA, time);
					progress -= Time.deltaTime;
					yield return null;
				}
				
				a.transform.position = posA;
				b.transform.position = posB;
				a.movementID = GetMovementID();
				b.movementID = GetMovementID();

				slotB.chip = b;
				slotA.chip = a;

				a.busy = false;
				b.busy = false;
				
				movement--;
				
				hintEventCount++;
				StartHint();
				
				continue;//wasn't (a & b) couldn't match anything
			}
			
			// swapEvent stamps both chips so MatchAnaliz can make the swapped chip the head of a
			// three. movement is 1 here, so one move is spent and one is added to MovesTaken.
			swapEvent++;
			a.swapEvent = swapEvent;
			b.swapEvent = swapEvent;
			movesCount-=movement;
			MovesTaken+=movement;
			GameplayData.Instance.TakenMovesCount = MovesTaken;
			hintEventCount++;
			
			a.busy = false;
			b.busy = false;

			// The first chip's CRB activates with true and the second with false, each given the
			// other chip as its partner.
			var crbA = a.GetComponent<CRBChip>();
			if (crbA)
			{
				crbA.Activate(true, b);
			}
			var crbB = b.GetComponent<CRBChip>();
			if (crbB)
			{
				crbB.Activate(false, a);
			}
			
			yield break;
		}
	}

	/// <summary>
	/// True when at least one chip is a CRB chip and either CRB accepts the other chip as a swap
	/// partner; two plain chips give false.
	/// </summary>
	bool CRBCheck(Chip a, Chip b)
	{
		var crbA = a.GetComponent<CRBChip>();
		var crbB = b.GetComponent<CRBChip>();
		
		if (!crbA && !crbB)
			return false;

		if (crbA && !crbB)
			return crbA.IsSwappableWith(b);
		
		if (!crbA && crbB)
			return crbB.IsSwappableWith(a);
		
		if (crbA && crbB)
			return crbA.IsSwappableWith(b) || crbB.IsSwappableWith(a);
		
		return false;
	}

	/// <summary>
	/// Resolves one turn's cascades. With checkMatches false, the first pass only waits for
	/// busyCount to drop before the fall. Later passes find solutions, match them, destroy any
	/// active CRB chips and refill. The loop stops when a pass finds no solutions and no active CRB
	/// chips. cascadeLevel is 0 for the direct match and rises by one per pass that has solutions.
	/// </summary>
	IEnumerator TurnState(bool checkMatches, bool blockInput = true)
	{
		Debug.Log("<color=green>[STATE]\t</color>TurnState");
		if (ReshadingRequested)
		{
			ReshadingRequested = false;
			SlotGravity.Reshading();
		}
		if (gameOverState.Equals(GameOverState.Failed))
		{
			yield break;
		}

		if (blockInput)
		{
			ControlAssistant.main.EnableUIInput(false);
		}
		// A turn started by a boost skips the first match search; later passes still check.
		if (startTurnWithBoost)
		{
			startTurnWithBoost = false;
			checkMatches = false;
		}

		List<Solution> solutions = new List<Solution>(10);
		int cascadeLevel = 0;
		while (true)
		{
			if (checkMatches)
			{
				FindSolutions(solutions);
				if (solutions.Count == 0 && CRBChip.allActive.Count == 0)
				{
					break;
				}
				if (solutions.Count > 0)
				{
					foreach (Solution s in solutions)
					{
						s.cascadeLevel = cascadeLevel;
					}
					yield return StartCoroutine(MatchSolutions(solutions));

					solutions.Clear();

					cascadeLevel++;
				}

				// Each active CRB chip is destroyed, and the loop waits until the CRB list is
				// empty before refilling.
				foreach (CRBChip crb in CRBChip.allActive)
				{
					crb.chip.DestroyChip();
				}

				while (CRBChip.allActive.Count > 0)
				{
					yield return null;
				}
			}
			else
			{
				while (busyCount > 0)
				{
					yield return null;
				}
			}
			checkMatches = true;
			yield return StartCoroutine(FallAndSpawn());
		}

		// Reset once the cascade has settled.
		TargetCascadeLevel = 0;

		//Wait until all targets have flown into the target board
		while (TargetAreaInGame.main.flyToTargetAnimCount > 0)
		{
			yield return null;
		}

		if (blockInput)
		{
			ControlAssistant.main.EnableUIInput(true);
		}
	}

	/// <summary>
	/// The charm star activates before the result check, so matches it causes can complete targets.
	/// Reaching all targets sets Succeeded and leaves UI input off.
	/// </summary>
	IEnumerator PostTurnState()
	{
		Debug.Log("<color=green>[STATE]\t</color>PostTurnState");
		
		ControlAssistant.main.EnableUIInput(false);

		if (MatchMeter.main.IsFull)
		{
			Debug.Log("<color=green>[STATE]\t</color>\tActivate Charm Star");
			yield return MatchMeter.main.ActivateCharmStar();
		}

		if (gameOverState.Equals(GameOverState.Failed))
		{
			yield break;
		}
		if (IsAllTargetsReached())
		{
			gameOverState = GameOverState.Succeeded;
			yield break;
		}
		ControlAssistant.main.EnableUIInput(true);
	}

	/// <summary>
	/// Goo, bush and dragons act together and the state waits for the longest of them: durations
	/// 0.4, 0.7 and 0.2 give a 0.7 second wait.
	/// </summary>
	IEnumerator NewTurnActions()
	{
		Debug.Log("<color=green>[STATE]\t</color>\tNewTurnActions");
		ControlAssistant.main.EnableUIInput(false);

		float maxDuration = 0f;
		float duration = 0f;

		foreach (Goo goo in Goo.all)
		{
			duration = goo.Reform();
			maxDuration = Mathf.Max(duration,maxDuration);
		}
		
		duration = Bush.Grow();
		maxDuration = Mathf.Max(duration,maxDuration);
		
		foreach (Dragon dragon in Dragon.all)
		{
			duration = dragon.CheckState();
			maxDuration = Mathf.Max(duration, maxDuration);
		}

		yield return new WaitForSeconds(maxDuration);
		ControlAssistant.main.EnableUIInput(true);
	}

	/// <summary>
	/// Each frame runs the gravity updates, then the gravity late updates, then the generators, in
	/// sorted slot order. The loop ends once busyCount has been 0 on two frames in a row; any frame
	/// with work resets that streak. The fall sound plays once at the end if any gravity update
	/// reported a fall.
	/// </summary>
	protected virtual IEnumerator FallAndSpawn()
	{
		Debug.Log("<color=green>[STATE]\t</color>\tFallAndSpawn");
		int busyCounter = 0;
		while (true)
		{
			yield return null;

			if (ReshadingRequested)
			{
				ReshadingRequested = false;
				SlotGravity.Reshading();
			}
			
			for (int i = 0; i < gravitySlots.Length; i++)
			{
				playFallInCascade = gravitySlots[i].ManualUpdate() || playFallInCascade;
			}
			for (int i = 0; i < gravitySlots.Length; i++)
			{
				playFallInCascade = gravitySlots[i].ManualLateUpdate() || playFallInCascade;
			}
			for (int i = 0; i < generatorSlots.Length; i++)
			{
				generatorSlots[i].ManualUpdate();
			}
			if (busyCount == 0)
			{
				busyCounter++;
				if (busyCounter > 1)
				{
					if (playFallInCascade)
					{
						AudioAssistant.Shot("PiecesFall");
					}
					playFallInCascade = false;
					break;
				}
				continue;
			}

			busyCounter = 0;
		}
	}

	/// <summary>
	/// Sequence before the first turn: music, optional challenge dialog, mirror activation, an
	/// initial settle, the tutorial when due, pre-game boosts in bag order, pending buffs, CRB
	/// boosts, additional boosts, then a PostTurnState check that can end the level if targets are
	/// already met. Full input returns only at the end.
	/// </summary>
	IEnumerator PreGameState()
	{
		Debug.Log("<color=green>[STATE]\t</color>PreGameState");
		ShowingWinSequence = false;
		ControlAssistant.main.EnableAllInput(false);

		if (Level.CurrentProgressionType != ProgressionType.SeasonalEvent)
		{
			AudioAssistant.main.PlayMusic("Field", false, true);
			AudioAssistant.FadeMusicInOut(1f, 1f);
		}
		
		if (Level.showChallengeDialog)
		{
			yield return StartCoroutine(ShowChallengeDialogRoutine());
		}

		if(Mirror.ActivateNextMirrors())
		{
			yield return new WaitForSeconds(2f);
		}

		// Set before the first settle; Shuffle and CanIWait read this flag.
		isPlaying = true;
		yield return StartCoroutine(TurnState(false, false));
		yield return new WaitForSeconds(0.1f);
		if (Level.showTutorial && Level.CurrentProgressionType == ProgressionType.MainMap)
		{
			yield return StartCoroutine(Tutorial());
		}
		ControlAssistant.main.EnableAllInput(false);

		// Each boost is removed from the bag before it runs, so the bag ends up empty.
		PreGameBoostButton.bag = PreGameBoostButton.bag.OrderBy(Boost.GetPGBOrder).ToList();
		while (PreGameBoostButton.bag.Count > 0)
		{
			var boostId = PreGameBoostButton.bag[0];
			PreGameBoostButton.bag.RemoveAt(0);

			yield return StartCoroutine(DoPGBActivation(boostId));

			yield return _waitBetweenBoostActivations;
		}

		yield return StartCoroutine(ApplyPendingBuffs());

		// The CRB bag is sorted by Boost.GetCRBOrder; each entry is counted for analytics and
		// placed on the board, then the bag is cleared.
		if (Boost.CRBBag.Any())
		{
			Boost.CRBBag = Boost.CRBBag.OrderBy(Boost.GetCRBOrder).ToList();
			foreach (var boost in Boost.CRBBag)
			{
				string boostName = GetCRBEffectName(boost);
				UpdateCRBEventAnalytics(boost);
				yield return StartCoroutine(DoCRBActivations(boostName));
			}
			Boost.CRBBag.Clear();
		}

		yield return StartCoroutine(DoPostRegularBoostActivations());

		yield return StartCoroutine(PostTurnState());
		ControlAssistant.main.EnableAllInput(true);
	}

	/// <summary>
	/// Opens the challenge details dialog and waits until a dialog whose name contains
	/// "ChallengeDetails" is reported as shown. It then polls every quarter second until that
	/// dialog is gone. Input is turned off again and pending UI animations finish before the
	/// pre-game continues.
	/// </summary>
	private IEnumerator ShowChallengeDialogRoutine()
	{
		Debug.Log("<color=green>[STATE]\t</color>\tChallengeDialog");
		yield return new WaitForSeconds(0.5f);

		ControlAssistant.main.EnableUIInput();

		bool challengeDetailsDialogLoaded = false;

		//detail for endless challenge will override the details dialog
		ChallengeDetailsDialog.CheckForEventOverrideDialog();

		UIAssistant.main.ShowDialog(ChallengeDetailsDialog.DetailsDialogName);

		UIAssistant.onShowDialog += x =>
		{
			if (x.Contains("ChallengeDetails"))
			{
				challengeDetailsDialogLoaded = true;
			}
		};

		while (!challengeDetailsDialogLoaded)
		{
			yield return null;
		}

		while (UIAssistant.main.CurrentDialogName.Contains("ChallengeDetails"))
		{
			yield return new WaitForSeconds(0.25f);
		}

		ControlAssistant.main.EnableUIInput(false);
		
		while (UIAssistant.animationCount > 0)
		{
			yield return null;
		}
	}

	/// <summary>
	/// Messenger handler that collects reward lists offered in answer to OnRequestAdditionalBoost.
	/// </summary>
	private void OnRequestExtendedBoostsIntroAdded(List<RewardData> rewardToAdd)
	{
		Boost.AdditionalBag.Add(rewardToAdd);
	}
	
	/// <summary>
	/// Messenger handler that collects intro coroutines offered in answer to
	/// OnRequestAdditionalBoostIntro.
	/// </summary>
	private void OnRequestExtendedBoostsIntroAdded(IEnumerator intro)
	{
		_additionalBoostIntros.Add(intro);
	}
	
	private IEnumerator DoPostBoostActivationVisualsIntro()
	{
		foreach (var intro in _additionalBoostIntros)
		{
			if (intro != null)
			{
				yield return StartCoroutine(intro);
			}
		}
	}
	
	/// <summary>
	/// Waits out the tutorial and any active booster animation, then clears both collections and
	/// broadcasts the two requests; listeners fill the collections through the handlers above.
	/// After one frame, it stops if nothing arrived. Otherwise it plays every intro, activates each
	/// reward as a CRB or a pre-game boost, and clears the collections again.
	/// </summary>
	private IEnumerator DoPostRegularBoostActivations()
	{
		yield return null;
		
		while (inTut)
		{
			yield return null;
		}
		
		yield return StartCoroutine(WaitWhileAnyBoostAnimationIsActive());

		Debug.LogFormat("<color=blue> DoPostRegularBoostActivations </color>");

		Boost.AdditionalBag.Clear();
		_additionalBoostIntros.Clear();
		SharedCore.Messenger.Broadcast(IBoostAdditionBehaviourEvents.OnRequestAdditionalBoost);
		SharedCore.Messenger.Broadcast(IBoostAdditionBehaviourEvents.OnRequestAdditionalBoostIntro);
		yield return null;
		if (!Boost.AdditionalBag.Any() && !_additionalBoostIntros.Any())
		{
			Debug.LogFormat("<color=blue> DoPostRegularBoostActivations No Rewards Quit </color>");
			yield break;
		}

		yield return StartCoroutine(DoPostBoostActivationVisualsIntro());

		foreach (var boost in Boost.AdditionalBag)
		{
			string boostEffectName = string.Empty;
			if (Boost.IsRewardCRB(boost.Type))
			{
				boostEffectName = GetCRBEffectName(boost.Type.ToString());
				UpdateCRBEventAnalytics(boost.Type.ToString());
				yield return StartCoroutine(DoCRBActivations(boostEffectName));
			}
			else
			{
				boostEffectName = Boost.RewardTypeToBoostName(boost.Type);
				Boost.RegisterPGBConsumedAnalyticsMonitor(boostEffectName);
				yield return StartCoroutine(DoPGBActivation(boostEffectName));
			}
			yield return _waitBetweenAdditionalBoostActivations;
		}

		Boost.AdditionalBag.Clear();
		_additionalBoostIntros.Clear();
		
	}
	
	/// <summary>
	/// Looks up the effect item and its IPreGameBoostLogic, runs the boost routine, waits out any
	/// chip destroy pause, then settles the board. A missing name, item or logic logs an error and
	/// skips the boost.
	/// </summary>
	private IEnumerator DoPGBActivation(string boostEffectItemName)
	{
		if(string.IsNullOrEmpty(boostEffectItemName))
		{
			Debug.LogError(" boostEffectItemName is null");
			yield break;
		}
		var go = ContentAssistant.main.GetItem(boostEffectItemName);
		if (go == null)
		{
			Debug.LogError("Can't instantiate boost with name: " + boostEffectItemName);
			yield break;
		}
		var effect = go.GetComponent<IPreGameBoostLogic>();
		if (effect == null)
		{
			Debug.LogError("Can't instantiate boost effect with name: " + boostEffectItemName);
			yield break;
		}
			
		yield return StartCoroutine(effect.BoosterRountine());
		yield return null;
		while(main.isChipDestroyPaused())
		{
			yield return null;
		}
		yield return StartCoroutine(TurnState(false, false));
	}

	/// <summary>
	/// Maps CRB reward ids to effect item names; an unknown id logs an error and returns an empty
	/// string.
	/// </summary>
	private string GetCRBEffectName(string crbBoost)
	{
		string effectName = string.Empty;
		switch (crbBoost)
		{
			case "crb_color_bomb":
			{
				effectName = "CRBColorBomb";
				break;
			}
			case "crb_line_clear":
			{
				effectName = "CRBLineClear";
				break;
			}
			case "crb_enchantment_potion":
			{
				effectName = "CRBEnchantmentPotion";
				break;
			}
			case "crb_dummy":
			{
				effectName = "CRBDummy";
				break;
			}
			default:
			{
				Debug.LogError("Invalid ChipReplacementBoost Type");
				break;
			}
		}

		return effectName;
	}

	/// <summary>
	/// Updates the per-level CRB counters that PopulateEndingGameplayDatas reads; the dummy type
	/// changes nothing.
	/// </summary>
	private void UpdateCRBEventAnalytics(string crbBoost)
	{
		switch (crbBoost)
		{
			case "crb_color_bomb":
			{
				CRBUsedOnTheBoard = Boost.RewardTypeToCRBId(RewardType.crb_color_bomb);
				CRBColorBombsActive += 1;
				CRBUsedAmount += 1;
				break;
			}
			case "crb_line_clear":
			{
				CRBUsedOnTheBoard = Boost.RewardTypeToCRBId(RewardType.crb_line_clear);
				CRBLineClearsActive += 1;
				CRBUsedAmount += 1;
				break;
			}
			case "crb_enchantment_potion":
			{
				CRBEnchantementPotionsActive += 1;
				CRBUsedAmount += 1;
				break;
			}
			case "crb_dummy":
			{
				break;
			}
			default:
			{
				Debug.LogError("UpdateCRBEventAnalytics Invalid Type: " + crbBoost);
				break;
			}
		}
	}
	
	/// <summary>
	/// Candidate slots hold chips whose CRB target priority is not -1. Randomizing first and then
	/// applying a stable sort by priority keeps lower priorities first while randomizing ties.
	/// Slots are tried in that order until AddCRB returns a chip, and once the CRB's spawn routine
	/// ends the board settles.
	/// </summary>
	private IEnumerator DoCRBActivations(string CRBName)
	{
		Queue<Slot> eligibleSlots = new Queue<Slot>(
			Slot.GetFiltered(s => s.chip && s.chip.logic.GetCRBTargetPriority() != -1)
				.RandomizeOrder(rnd)
				.OrderBy(s => s.chip.logic.GetCRBTargetPriority()).ToList()
		);

		if (eligibleSlots.Count == 0)
		{
			Debug.LogFormat("<color=red>No eligable slots for boost: " + CRBName + "</color>");
			yield break;
		}
		var slot = eligibleSlots.Dequeue();
		
		Chip chip = FieldAssistant.main.AddCRB(slot.coord, CRBName);
		for (int slotTry = 1; chip == null && eligibleSlots.Count > 0; ++slotTry)
		{
			slot = eligibleSlots.Dequeue();
			chip = FieldAssistant.main.AddCRB(slot.coord, CRBName);
			Debug.LogWarning(" instantiate CRB slot failed :-" 
				             + slotTry
				             + "  name="
				             + CRBName);
		}
		
		if (chip == null)
		{
			Debug.LogError(" Can't instantiate CRB " + CRBName);
			yield break;
		}

		CRBChip crb = chip.GetComponent<CRBChip>();
		if (crb == null)
		{
			Debug.LogError(" crb == null " + CRBName);
			yield break;
		}

		yield return crb.SpawnRoutine();
		yield return null;
		while(isChipDestroyPaused())
		{
			yield return null;
		}
		yield return StartCoroutine(TurnState(false, false));
		
		yield return _waitBetweenBoostActivations;
	}
	
	/// <summary>
	/// Sets skipTutStep only during a tutorial; WaitForMove and the tutorial step loops poll it.
	/// </summary>
	public void SkipTutorialStep()
	{
		if (inTut)
		{
			skipTutStep = true;//break wait for move interaction
		}
	}

	private IEnumerator WaitWhileAnyBoostAnimationIsActive()
	{
		while (BoosterButton.boosterActiveLogic != null && (BoosterButton.boosterActiveLogic.isEffectPlaying || BoosterButton.boosterActiveLogic.isStartingEffectPlaying))
		{
			yield return null;
		}
	}

	/// <summary>
	/// Runs each tutorial step: instantiate the prefab under the UITutorial object, fade in over
	/// 0.2 seconds, wait for the step's interaction, fade out, destroy it, then settle the board
	/// with match checking. inTut stays true meanwhile, which holds back
	/// DoPostRegularBoostActivations. Input is fully re-enabled only when a tutorial existed.
	/// </summary>
	IEnumerator Tutorial()
	{
		var desc = MonoSingleton<TM>.Instance.GetInGameTutorialDesc(LevelProfile.Main.level);

		if (desc != null)
		{
			Debug.Log("<color=green>[STATE]\t</color>\tTutorial");
			ControlAssistant.main.EnableUIInput(false);
			ControlAssistant.main.EnableGameInput(false);
			Game3Utility.UpdateIGBTutorialDisplayedState(desc.level);

			inTut = true;
			
			foreach (var step in desc.steps)
			{
				GameObject stepVisual = Instantiate(step.prefab);
				stepVisual.transform.SetParent(GameObject.FindGameObjectWithTag("UITutorial").transform, false);
				CanvasGroup canvasGroup = stepVisual.GetComponent<CanvasGroup>();
				canvasGroup.alpha = 0f;

				AudioAssistant.Shot("Dialog");
				skipTutStep = false;

				// Fade in
				float t = 0f;
				float fadeDuration = 0.2f;
				while (t < fadeDuration)
				{
					t += Time.deltaTime;
					canvasGroup.alpha = Mathf.Lerp(0f, 1f, t / fadeDuration);
					yield return null;
				}

				// The step prefab needs a grandchild at child index 0 of child 0; it holds the tip
				// animator and, for button steps, the button.
				GameObject content = stepVisual.transform.GetChild(0).GetChild(0).gameObject;
				var tipAnimator = content.GetComponentInChildren<Animator>();
				if(tipAnimator)
				{
					tipAnimator.Play("Tip");
				}

				yield return null;
				switch (step.interaction)
				{
					case TM.Interaction.Button:
						ControlAssistant.main.EnableUIInput();

						var wait = true;
						content.GetComponentInChildren<Button>().onClick.AddListener(()=>{ wait = false; });
						
						while (wait && !skipTutStep)
						{
							yield return null;
						}
						
						ControlAssistant.main.EnableUIInput(false);
						
						break;
					case TM.Interaction.Swap:
						ControlAssistant.main.EnableGameInput();
						ControlAssistant.main.EnableUIInput();
						
						// The swap step uses the normal move wait, so a real swap here spends a
						// move.
						yield return StartCoroutine(WaitForMove());
						
						if (skipTutStep)
						{
							ControlAssistant.main.EnableGameInput();
							ControlAssistant.main.EnableUIInput();
						}
						else
						{
							ControlAssistant.main.EnableGameInput(false);
							ControlAssistant.main.EnableUIInput(false);
						}
						
						break;
					case TM.Interaction.SelectBoost:
						ControlAssistant.main.EnableUIInput();
						while (string.IsNullOrEmpty(BoosterButton.boosterSelectedId) && !skipTutStep)
						{
							yield return null;
						}
						ControlAssistant.main.EnableUIInput(false);
						break;
					case TM.Interaction.UseBoost:
						ControlAssistant.main.EnableUIInput();
						while (BoosterButton.boosterActiveLogic != null && !BoosterButton.boosterActiveLogic.isEffectPlaying && !skipTutStep)
						{
							yield return null;
						}
						ControlAssistant.main.EnableUIInput(false);
						break;
					case TM.Interaction.TutorialBehaviour:
						var tutorialBehaviour = stepVisual.GetComponent<ITutorialBehaviour>();
						if(tutorialBehaviour != null)
						{
							yield return StartCoroutine(tutorialBehaviour.Run());
						}
						break;
				}

				// Fade out
				t = 0f;
				while (t < fadeDuration)
				{
					t += Time.deltaTime;
					canvasGroup.alpha = Mathf.Lerp(1f, 0f, t / fadeDuration);
					yield return null;
				}

				Destroy(stepVisual);

				if (step.interaction == TM.Interaction.UseBoost)
				{
					while (BoosterButton.boosterActiveLogic != null && BoosterButton.boosterActiveLogic.isEffectPlaying)
					{
						yield return null;
					}
				}

				yield return StartCoroutine(TurnState(true, false));
			}
			
			ControlAssistant.main.EnableUIInput();
			ControlAssistant.main.EnableGameInput();
		}

		inTut = false;
	}

	/// <summary>
	/// Editor levels, main map levels above 5 and every event progression turn leftover moves into
	/// bombs and bonus score.
	/// </summary>
	private bool IsCaptureBombsUnlocked()
	{
		if (LevelProfile.Main.LoadedFromEditor)
			return true;
		return LevelProfile.Main.level > 5 || Level.CurrentProgressionType != ProgressionType.MainMap;
	}
	
	/// <summary>
	/// Broadcasts the result first. A loss waits for UI animations and shows the lose popup. A win
	/// increments the win count, shows the success banner, computes the leftover moves bonus, burns
	/// moves into bombs, and starts YouWin without waiting for it.
	/// </summary>
	IEnumerator PostGameState()
	{
		Debug.Log("<color=green>[STATE]\t</color>PostGameState");
		ControlAssistant.main.EnableUIInput(false);
		SharedCore.Messenger.Broadcast("SessionAssistantEvents.WinLossDeterminedEvent", gameOverState);
		
		GameplayData.Instance.TakenMovesCount = MovesTaken;
		GameplayData.Instance.RemainingMovesCount = movesCount;
		
		yield return new WaitForSeconds(0.1f);
		if (gameOverState == GameOverState.Failed)
		{
			while (UIAssistant.animationCount > 0)
			{
				yield return null;
			}
			DispatchPiecesCollectedEvent();
			ControlAssistant.main.EnableUIInput();
			ShowLosePopup();
			yield break;
		}

		ApiManager.Instance.IncrementLevelWinCount(ApiManager.Instance.UserData.LastLevelPlayedId, ApiManager.Instance.UserData.LastLevelPlayedEventType);

		yield return StartCoroutine(UIAssistant.main.ShowGameSuccessBanner());

		if (IsCaptureBombsUnlocked())
		{
			// Computed from the moves left before bombs use them: an extra move point of 100 and 7
			// moves left add 700.
			extraMovesScore = JALDATIX.Config.Instance.extraMovePoint * movesCount;
		}
		yield return StartCoroutine(BurnLastMovesToPowerups());
		yield return new WaitForSeconds(0.1f);
		DispatchPiecesCollectedEvent();
		ControlAssistant.main.EnableUIInput();
		StartCoroutine(YouWin());
	}

	/// <summary>
	/// Places at most 30 bombs and no more than there are eligible slots; each bomb takes one move
	/// and 0.55 seconds. With 42 moves and 50 eligible slots, 30 bombs go down and 12 moves stay on
	/// the counter. Every bomb then goes off and TurnState settles the board.
	/// </summary>
	IEnumerator BurnLastMovesToPowerups()
	{
		if (!IsCaptureBombsUnlocked())
		{
			yield break;
		}

		int bombCount = Mathf.Min(30, movesCount);
		if (bombCount == 0)
		{
			yield break;
		}

		MovesArea.main.Reset();
		var eligibleSlots = Slot.GetFiltered(s => s.chip != null && !s.chip.busy && s.blockTop == null && s.chip.logic.CanBeTargetOfBomb())
			.RandomizeOrder(rnd)
			.Take(bombCount);

		foreach (var slot in eligibleSlots)
		{
			FieldAssistant.main.AddPowerup(slot.coord, "Bomb");
			yield return new WaitForSeconds(0.55f);
			movesCount -= 1;
			MovesArea.main.Refresh(false);
		}

		yield return new WaitForSeconds(0.55f);

		CollapseAllPowerups();

		yield return new WaitForSeconds(0.9f);

		yield return StartCoroutine(TurnState(false));
	}

	/// <summary>
	/// Stops every coroutine on this component, GameRoutine included, and runs the quit path
	/// without the delay.
	/// </summary>
	public void Quit(bool showPreviousDialog = true)
	{
		StopAllCoroutines();
		StartCoroutine(QuitCoroutine(showPreviousDialog, true));
	}

	/// <summary>
	/// Treats quitting as a failure: it broadcasts Failed and shows the lose popup.
	/// </summary>
	IEnumerator QuitCoroutine(bool showPreviousDialog, bool isInstant = false)
	{
		if (showPreviousDialog)
			UIAssistant.main.ShowPreviousDialog();

		if (!isInstant)
			yield return new WaitForSeconds(WaitBeforeShowLosePopup);

		DispatchPiecesCollectedEvent();
		SharedCore.Messenger.Broadcast("SessionAssistantEvents.WinLossDeterminedEvent", GameOverState.Failed);
		ShowLosePopup();
	}

	private void OnSessionAssistantExitRequst()
	{
		StartCoroutine(DoExitSessionAssistant());
	}

	IEnumerator _returnToMap = null;

	WaitForSeconds _standardWait = new WaitForSeconds(0.1f);
	
	/// <summary>
	/// If a return is already running, this waits for it first. IsPlaying guards against a second
	/// exit: only the first call goes on, clearing the flag and stopping this component's
	/// coroutines. The return routine runs on CharmKing.Instance so it survives that stop.
	/// </summary>
	IEnumerator DoExitSessionAssistant()
	{
		if(_returnToMap != null)
		{
			Debug.LogError("[SessionAssistant] can't start return to map coroutine as other coroutine is active");
			yield return _returnToMap;
		}

		if(!IsPlaying)
		{
			_returnToMap = null;
			Debug.LogError("[SessionAssistant] !IsPlaying can't start return to map coroutine");
			yield break;
		}

		IsPlaying = false;
		StopAllCoroutines();
		_returnToMap = ReturnToMapRoutine();
		yield return CharmKing.Instance.StartCoroutine(_returnToMap);
	}

	/// <summary>
	/// Order: end-of-level analytics, friend sync, end-of-game dialogs, then the map transition for
	/// the progression type.
	/// </summary>
	private IEnumerator ReturnToMapRoutine()
	{
		EndSession();
		yield return null;
		FacebookAssistant.Instance.SyncFriends();
		yield return StartCoroutine(ShowEndGameDialogs());

		DoExitForProgressionType();

		_returnToMap = null;
	}

	/// <summary>
	/// The main map and unknown types return to the main map, and the royal tournament goes to its
	/// own map. The skinnable events go to their maps unless the event has expired, in which case
	/// they also return to the main map.
	/// </summary>
	void DoExitForProgressionType()
	{
		Debug.Log("[SessionAssistant] DoExitForProgressionType: " + Level.CurrentProgressionType);
		switch (Level.CurrentProgressionType)
		{
			case ProgressionType.MainMap:
				int lvl = LevelProfile.Main.level == 0 ? ApiManager.Instance.CurrentLevel : LevelProfile.Main.level;
				GoToMapState();
				break;
			case ProgressionType.RoyalTournament:
				GoToRoyalTournamentMapState();
				SharedCore.Messenger.Broadcast("MessengerEvents.RoyalTournamentGoToTournamentsImmidiately");
				break;
			case ProgressionType.SkinnableLimitedTimeLevelEvent:
				if(IsPlayingExpiredEvent())
				{
					GoToMapState();
				}
				else
				{
					LoadSLTLEMap();
				}

				break;
			case ProgressionType.SkinnableCloudyClimb:
				if(IsPlayingExpiredEvent())
				{
					GoToMapState();
				}
				else
				{
					LoadSCCMap();
				}
				break;
			default:
				Debug.LogError("Wrong current progression value for SessionAssistant Quit");
				GoToMapState();
				break;
		}
	}

	private void GoToMapState()
	{
		GameFlowAssistant.RequestStateChange(MainMapState);
	}

	/// <summary>
	/// Falls back to the main map when no royal tournament event is active.
	/// </summary>
	private void GoToRoyalTournamentMapState()
	{
		RoyalTournamentEvent randomActive = LimitedTimeEventAssistant.Instance.GetFirstActiveEvent(LimitedTimeEventAssistant.EventType.RoyalTournamentEvent) as RoyalTournamentEvent;

		if (randomActive != null)
		{
			GameFlowAssistant.RequestStateChange(RoyalTournamentState);
		}
		else
		{
			GoToMapState();
		}
	}

	private void GoToRoyalTournamentMapStateCallback(bool canMakeTransition)
	{
		if(! canMakeTransition)
		{
			Debug.Log("[SessionAssistant] Can't make transition from gameplay state into the RT state. Probably event has expired");
			GoToMapState();
		}
	}

	/// <summary>
	/// Polls every 0.1 seconds until the named dialog is current.
	/// </summary>
	private IEnumerator ShowAndWaitToAppearDialog(string dialogName)
	{
		UIAssistant.main.ShowDialog(dialogName);

		while (UIAssistant.main.CurrentDialogName != dialogName)
		{
			yield return _standardWait;
		}
	}

	private IEnumerator WaitWhileDialogOnTheScreen(string dialogName)
	{
		while (UIAssistant.main.CurrentDialog != null && UIAssistant.main.CurrentDialog.Name == dialogName)
		{
			yield return _standardWait;
		}
	}


	/// <summary>
	/// Chooses at most one dialog, and the first fitting case wins: the friends dialog after
	/// passing level 10 without a social login, the review dialog after passing level 20, or the
	/// notification permission dialog when due. It then waits for that dialog to appear and close,
	/// for the UI to return to the field or an end-level dialog, and for any sign-in attempt to
	/// finish. "Passed" covers both an earlier completion and the current win.
	/// </summary>
	private IEnumerator ShowEndGameDialogs()
	{
		WaitForSeconds standardWait = new WaitForSeconds(0.1f);
		bool isGamePassed = GameplayData.Instance.LevelCompletionState != LevelCompletionState.NotCompleted;
		bool isDialogShow = false;
		bool isOnTheMainMap = Level.ProgressionIsMainPath();


		string dialogName = string.Empty;
		if (isOnTheMainMap && isGamePassed && !FacebookAssistant.Instance.IsInitializedAndLoggedIn() && LevelProfile.Main.level == 10)
		{
			dialogName = "PlayWithFriendsDialog";
			isDialogShow = true;
		}
		else if (isOnTheMainMap && isGamePassed && LevelProfile.Main.level == 20)
		{
			dialogName = "ReviewDialog";
			isDialogShow = true;
		}
		else if(isOnTheMainMap && Game3Utility.CheckNotificationPermissionDialogue(LevelProfile.Main.level, isGamePassed))
		{
			ApiManager.Instance.NotificationDialogueCounter = 0;
			ApiManager.Instance.NotificationDialogueShownCount++;
			ApiManager.Instance.SaveLocal();

			dialogName = "NotificationPermissionDialog";
			isDialogShow = true;
		}
		
		if (isDialogShow)
		{
			yield return StartCoroutine(ShowAndWaitToAppearDialog(dialogName));

			while (UIAssistant.animationCount > 0)
			{
				yield return null;
			}
			
			//wait until dialog is on the screen
			yield return StartCoroutine(WaitWhileDialogOnTheScreen(dialogName));
			//While waiting for FB retry: reshow end dialogs after a retry
			while (UIAssistant.main.CurrentDialogName != "Field" &&
			       UIAssistant.main.CurrentDialogName != "EndLevelFailedDialog" &&
			       UIAssistant.main.CurrentDialogName != "EndLevelPassedDialog")
			{
				yield return _standardWait;
			}

			while (UIAssistant.animationCount > 0)
			{
				yield return null;
			}
			
			while (FBBridge.Instance.TryingToSignIn)
			{
				yield return standardWait;
			}
		}
	}

	/// <summary>
	/// Non-null while a load is running; LoadPlayerToEventMap ignores calls until
	/// DoLoadPlayerToEventMap clears it.
	/// </summary>
	static IEnumerator _doLoadPlayerToLTLEMapRoutine = null;

	/// <summary>
	/// Does nothing when CharmKing.Instance is missing.
	/// </summary>
	public static void LoadPlayerToEventMap(LimitedTimeEventAssistant.EventBase eventToLoad, string mapName = "LTLE", GameObject inject = null)
	{
		if(CharmKing.Instance)
		{
			if(_doLoadPlayerToLTLEMapRoutine == null)
			{
				_doLoadPlayerToLTLEMapRoutine = DoLoadPlayerToEventMap(eventToLoad, mapName, inject);
				CharmKing.Instance.StartCoroutine(_doLoadPlayerToLTLEMapRoutine);
			}
			else
			{
				Debug.LogError("Trying to load LTLE map, when other loading routine is active. This call was ignored. Please check game logic, or any button that call this method.");
			}
		}
	}

	/// <summary>
	/// Shows the loading dialog for one second, then opens the event map dialog and releases the
	/// guard.
	/// </summary>
	private static IEnumerator DoLoadPlayerToEventMap(LimitedTimeEventAssistant.EventBase eventToLoad, string mapName, GameObject inject)
	{
		UIAssistant.main.ShowDialog("Loading");
		yield return new WaitForSeconds(1f);
		LTLEMapDialog.Show(mapName, eventToLoad, inject);
		_doLoadPlayerToLTLEMapRoutine = null;
	}

	/// <summary>
	/// Destroys every bomb chip found in the scene with the flags given.
	/// </summary>
	void CollapseAllPowerups()
	{
		var powerups = FindPowerups();
		foreach (var powerup in powerups)
		{
			powerup.DestroyChip(false, true);
		}
	}

	List<Chip> FindPowerups()
	{
		return FindObjectsOfType<IBomb>()
			.Select(x => x.GetComponent<Chip>())
			.ToList();
	}

	/// <summary>
	/// This dialog is called for whenever the player loses the level
	/// </summary>
	void ShowLosePopup()
	{
		// Records the move counts first so the report matches the board. Analytics data is skipped
		// for expired events. When the player is on their highest reached level, the fail counter
		// rises, and the first failed level is stored only while that trait is still null or 0.
		GameplayData.Instance.TakenMovesCount = MovesTaken;
		GameplayData.Instance.RemainingMovesCount = movesCount;
		AudioAssistant.main.TurnMusicDownFor(3f);
		AudioAssistant.Shot("YouLose");
		isPlaying = false;
		GameCamera.main.HideField();
		if (Level.CurrentProgressionType == ProgressionType.RoyalTournament)
		{
			UIAssistant.main.ShowDialog("RoyalTournamentEndFailed");
		}
		else
		{
			UIAssistant.main.ShowDialog("EndLevelFailedDialog");
		}

		if(!IsPlayingExpiredEvent())
		{
			PopulateEndingGameplayDatas(false);
			SendEndLevelEvents(false);
		}

		ApiManager.Instance.UserData.MinLivesDevice = Mathf.Min(ApiManager.Instance.UserData.MinLivesDevice, ApiManager.Instance.Lives);
		ApiManager.Instance.UserData.MergeAllDeviceContextValues();

		if(IsUserPlayingCurrentMaxLevel())
		{
			_contextHighestLevelFails_Player += 1;
			if(SyleRex.TG.TGTraits.GameActivity.FirstLevelFailed_Player == null ||
				SyleRex.TG.TGTraits.GameActivity.FirstLevelFailed_Player == 0)
			{
				SyleRex.TG.TGTraits.GameActivity.FirstLevelFailed_Player = LevelProfile.Main.level;
				ApiManager.Instance.UserData.Context.FirstLevelFailed_Player = LevelProfile.Main.level;
			}	
		}

		SharedCore.Messenger.Broadcast("SessionAssistant.LevelEndedEvent", false);//to capture a game state for playing vault
	}

	private void SendEndLevelEvents(bool success)
	{
		if (success)
		{
		}
	}

	/// <summary>
	/// True only when the loaded level equals the player's current main map level.
	/// </summary>
	public static bool IsUserPlayingCurrentMaxLevel()
	{
		return ApiManager.Instance && LevelProfile.Main != null && (ApiManager.Instance.CurrentLevel == LevelProfile.Main.level);
	}

	/// <summary>
	/// Royal tournament levels keep both star counts at 0, so they never grant stars. Event
	/// progress moves ahead only on cloudy climb, or on a Kings Challenge or skinnable event level
	/// that is the event's current level.
	/// </summary>
	private void YouWinForEvent(LevelProfile level)
	{
		// isAtHighestLevel stays false for events and reaches the CharmKing callbacks as false.
		// Stars gained are the stars earned now minus those earned before, never below 0: 1 before
		// and 3 now gives 2.
		bool isAtHighestLevel = false;
		bool gotMoreStars = false;
		int incrementalStarEaned = 0;
		ProgressionType currentProgression = Level.CurrentProgressionType;
		LimitedTimeEventAssistant.EventBase currentEvent = Level.ActiveEventForProgression(currentProgression);
		if (currentEvent != null)
		{
			int starsAlreadyEarned = 0;
			int starsEarnedNow = 0;
			if (currentProgression != ProgressionType.RoyalTournament)
			{
				starsAlreadyEarned = UserData.GetStarsForEventLevel(currentEvent.Id, level.level);
				starsEarnedNow = LevelProfile.Main.GetStarsForScore(score);
				UserData.SetEventScore(currentEvent.Id, level.level, score, starsEarnedNow);
			}
			incrementalStarEaned = Mathf.Max(0, starsEarnedNow - starsAlreadyEarned);
			gotMoreStars = incrementalStarEaned > 0;
			
			if (currentProgression == ProgressionType.CloudyClimb || 
				currentProgression == ProgressionType.SkinnableCloudyClimb ||
				((currentProgression == ProgressionType.SkinnableLimitedTimeLevelEvent || currentProgression == ProgressionType.LimitedTimeEvent) && level.level == ApiManager.Instance.GetLTLECurrentLevel(currentEvent.Id)))
			{
				LTLEMapUI.PlayProgress = true;// notify LTLE map that return from this event should scroll map to next level
				ApiManager.Instance.SetLTLECurrentLevel(currentEvent.Id, level.level + 1);
			}
		}
		else
		{
			Debug.Log("Failed to find active event for progression type: " + currentProgression);
		}

		LastLevelAttemptSuccessful = true;
		LastSuccessfulLevel = level;

		CharmKing.OnLevelPassed(level.level, isAtHighestLevel);
		CharmKing.OnLevelPassedDetailed(level);
		SharedCore.Messenger.Broadcast(CharmKing.OnNewLevelPassedEvent_ProgressionType, currentProgression);
		
		if(gotMoreStars)
		{
			CharmKing.OnStarsGained(incrementalStarEaned, isAtHighestLevel);
		}
		ApiManager.Instance.Save();
	}
	
	/// <summary>
	/// Main-map win bookkeeping. Stars: 1 before and 3 now gives 2 gained and a stored count of 3,
	/// while 3 before and 2 now gives 0 and stores nothing. The best score is kept only if it is
	/// beaten. CurrentLevel advances only when this was the current level, and the star callbacks
	/// run on both sides of that increment. At the current max level, the highest-level context
	/// counters are reset and end of content is flagged when this is the last level.
	/// </summary>
	private void YouWinForMainMap(LevelProfile level)
	{
		bool isAtHighestLevel = true;
		int starsAlreadyEarned = UserData.GetStarCount(level.level);
		int starsEarnedNow = LevelProfile.Main.GetStarsForScore(score);
		int incrementalStarEaned = Mathf.Max(0, starsEarnedNow - starsAlreadyEarned);
		bool gotMoreStars = incrementalStarEaned > 0;

		if (IsUserPlayingCurrentMaxLevel())
		{
			ApiManager.Instance.UserData.Context.DaysAtHighestLevel_Player = 1;
			ApiManager.Instance.UserData.Context.DaysAtHighestLevelStart = System.DateTime.Now;
			ApiManager.Instance.UserData.Context.GamesAtHighestLevel_Player = 0;
			_contextHighestLevelFails_Player = 0;

			bool wasAtEnd = ApiManager.Instance.UserData.Context.AtEndOfContent_Player;
			ApiManager.Instance.UserData.Context.AtEndOfContent_Player = level.level == RegionManager.Instance.TotalLevelsCount();

			if (!wasAtEnd && ApiManager.Instance.UserData.Context.AtEndOfContent_Player)
			{
				ApiManager.Instance.UserData.Context.EndOfContentReachedDate_Player = System.DateTime.UtcNow;

				SyleRex.TG.TGTraits.GameActivity.EndOfContentReachedDate_Player = ApiManager.Instance.UserData.Context.EndOfContentReachedDate_Player;
				SyleRex.TG.TGTraits.GameActivity.AtEndOfContent_Player = ApiManager.Instance.UserData.Context.AtEndOfContent_Player;
			}

			SharedCore.Messenger.Broadcast(CharmKing.OnNewLevelPassedEvent_Bool, isAtHighestLevel);
		}
		else if (ApiManager.Instance.CurrentLevel > level.level && gotMoreStars)
		{
		}

		if (Game3Utility.GetScoreForLevel(level.level) < score)
		{
			UserData.SetScore(level.level, score);
		}

		if (gotMoreStars)
		{
			UserData.SetStarCount(level.level, starsEarnedNow);
			CharmKing.OnStarsGained(incrementalStarEaned, isAtHighestLevel);
		}

		if (level.level == ApiManager.Instance.CurrentLevel)
		{
			ApiManager.Instance.CurrentLevel++;
		}

		if (gotMoreStars)
		{
			CharmKing.OnStarsGainedPostCurrentLevelIncrement(incrementalStarEaned, isAtHighestLevel);
		}

		LastLevelAttemptSuccessful = true;
		LastSuccessfulLevel = level;

		CharmKing.OnLevelPassed(level.level, isAtHighestLevel);
		CharmKing.OnLevelPassedDetailed(level);

		ApiManager.Instance.UserData.MinLivesDevice = Mathf.Min(ApiManager.Instance.UserData.MinLivesDevice, ApiManager.Instance.Lives);
		ApiManager.Instance.UserData.MergeAllDeviceContextValues();

		ApiManager.Instance.Save();
	}
	/// <summary>
	/// Reading sets a null trait to 0 first. Writing mirrors the value into the saved context and
	/// records the current level as the last failed one.
	/// </summary>
	private int _contextHighestLevelFails_Player
	{
		get
		{
			if(SyleRex.TG.TGTraits.GameActivity.HighestLevelFails_Player == null)
			{
				SyleRex.TG.TGTraits.GameActivity.HighestLevelFails_Player = 0;
			}
			return (int)SyleRex.TG.TGTraits.GameActivity.HighestLevelFails_Player.Value;
		}
		set
		{
			SyleRex.TG.TGTraits.GameActivity.HighestLevelFails_Player = value;
			ApiManager.Instance.UserData.Context.HighestLevelFails_Player = value;
			ApiManager.Instance.UserData.Context.lastLevelFailedNumber = ApiManager.main.CurrentLevel;
		}
	}


	/// <summary>
	/// ShowingWinSequence stays true from the start until two frames after the success dialog. The
	/// score is calculated before the progression-specific bookkeeping, which reads it. An expired
	/// event skips both bookkeeping and analytics. The fanfare is scheduled 0.3 seconds ahead with
	/// Invoke, apart from this coroutine, and every win grants one life.
	/// </summary>
	IEnumerator YouWin()
	{
		ShowingWinSequence = true;
		
		ProgressionType currentProgression = Level.CurrentProgressionType;
		bool isEventExpired = false;
		bool isOnTheMainMap = currentProgression == ProgressionType.MainMap;

		AudioAssistant.main.TurnMusicDownFor(3f);
		PlayerPrefs.SetInt("FirstPass", 1);
		isPlaying = false;
		CalculateScore();
		if (isOnTheMainMap)
		{
			YouWinForMainMap(LevelProfile.Main);
		}
		else
		{
			LimitedTimeEventAssistant.EventBase eventForProgression = Level.ActiveEventForProgression(currentProgression);
			if (eventForProgression == null)
			{
				//major error
				Debug.LogFormat("<color=red> Curent LTLE event expired, returnign to the Main map </color>");
				isEventExpired = true;
			}
			else
			{
				YouWinForEvent(LevelProfile.Main);
			}
		}
		yield return StartCoroutine(WaitForLevelEndCleanup());
		yield return StartCoroutine(HideField());
		yield return StartCoroutine(FieldAssistant.main.DoLevelEndBehaviours());
		if (!isEventExpired)
		{
			PopulateEndingGameplayDatas(true);
			SendEndLevelEvents(true);
		}

		Invoke("WinFanFare", 0.3f);

		string succesScreenName = Level.CurrentProgressionType == ProgressionType.RoyalTournament ? "RoyalTournamentEndPassed" : "EndLevelPassedDialog";

		if (BakeBackground.Instance && BakeBackground.Instance.BakedSuccessFadeEnabled)
		{
			//Fade out once and then wait until transparency manager has completed whatever fading it was doing the whole time
			float fadeAndWait = 0.4f;
			
			fadeAndWait = BakeBackground.Instance.BakedBoardFadeTime;
			
			GraphicsHelper.Instance.UnBakeBackdropFade(fadeAndWait);

			yield return new WaitForSeconds(fadeAndWait);
		}
		
		UIAssistant.main.ShowDialog(succesScreenName);
		SharedCore.Messenger.Broadcast("SessionAssistant.LevelEndedEvent", true);//to capture a game state for playing vault

		//Give player a life after each level they pass
		ApiManager.Instance.GainLife(1);
		// Levels left counts the current level as unplayed: 500 total levels with current level
		// 101 gives 400, and current level 0 gives the full total.
		if(RegionManager.Instance != null)//available when the editor is running;
			ApiManager.Instance.UserData.LevelsLeftOnMainPath = RegionManager.Instance.TotalLevelsCount() - (ApiManager.Instance.CurrentLevel == 0 ? 0 : ApiManager.Instance.CurrentLevel - 1);

		yield return null;//wait a frame for all post-victory buff coroutine to clear
		yield return null;//wait a frame for all post-victory buff coroutine to clear

		ShowingWinSequence = false;
	}

	/// <summary>
	/// Returns whether or not the level is finished being beat and it is safe to reload a new level
	/// </summary>
	public void RegisterLevelEndCleanupPredicate(Func<bool> pred)
	{
		// Predicates pile up until the next level end, where WaitForLevelEndCleanup clears them.
		if(_levelEndCleanupPredicates == null)
		{
			_levelEndCleanupPredicates = new List<Func<bool>>();
		}

		_levelEndCleanupPredicates.Add(pred);
	}

	/// <summary>
	/// Polls every frame, scanning predicates in order and stopping at the first false one, until a
	/// full scan finds every predicate true; then it empties the list.
	/// </summary>
	IEnumerator WaitForLevelEndCleanup()
	{
		//Wait for registered level cleanup predicates (from buffs) to clear before we complete the transition from gameplay to map
		if (_levelEndCleanupPredicates != null)
		{
			//Do an "Any" rather than "All" to try to avoid any cases where a level may be passed twice
			if(_levelEndCleanupPredicates.Any())
			{
				bool notFinished = true;
				while(notFinished)
				{
					notFinished = false;
					for(int i = 0; i < _levelEndCleanupPredicates.Count; ++i)
					{
						if(!_levelEndCleanupPredicates[i]())
						{
							notFinished = true;
							break;
						}
					}
					if(notFinished)
					{
						yield return null;
					}
				}
			}
		}
		_levelEndCleanupPredicates.Clear();		
	}

	private void WinFanFare()
	{
		AudioAssistant.Shot("YouWin");
	}

	/// <summary>
	/// Hides the field, then waits one frame, any UI animations, and one more frame.
	/// </summary>
	IEnumerator HideField()
	{
		GameCamera.main.HideField();
		yield return null;
		while (UIAssistant.animationCount > 0)
		{
			yield return null;
		}
		yield return null;
	}

	/// <summary>
	/// True while the board is live, chip destruction is unpaused and no board work is pending.
	/// </summary>
	public bool CanIWait()
	{
		return isPlaying && !isChipDestroyPaused() && busyCount == 0;
	}

	/// <summary>
	/// Tries each swap direction for each slot, skipping missing neighbours, empty slots,
	/// same-colored pairs, unswappable chips and blocked slots. Each candidate is applied with
	/// AnalizSwap, both slots are analysed, and a second AnalizSwap reverses it. Potential is the
	/// sum of both sides, and the solution kept is the side with higher potential. Moves with zero
	/// potential are dropped, and forHint returns as soon as a three-chip solution is found.
	/// </summary>
	public List<Move> FindMoves(bool forHint = false)
	{
		List<Move> moves = new List<Move>();

		if (!FieldAssistant.main.gameObject.activeSelf)
		{
			return moves;
		}

		if(LevelProfile.Main == null)
		{
			return moves;
		}

		for (int sideIndex = 0; sideIndex < Utils.findMoveSwapSides.Length; sideIndex++)
		{
			Side side = Utils.findMoveSwapSides[sideIndex];

			for (int slotIndex = 0; slotIndex < Slot.all.Count; slotIndex++)
			{
				Slot slot = Slot.all[slotIndex];
				if (slot[side] == null)
				{
					continue;
				}
				if (slot.chip == null || slot[side].chip == null)
				{
					continue;
				}
				if (slot.chip.id == slot[side].chip.id)
				{
					continue;
				}
				if (!slot.chip.logic.IsSwappable() || !slot[side].chip.logic.IsSwappable())
				{
					continue;
				}
				
				if ((slot.block && slot.block.ShouldBlockSwap()) ||
				    (slot[side].block && slot[side].block.ShouldBlockSwap()))
				{
					continue;
				}
				if ((slot.blockTop && slot.blockTop.ShouldBlockSwap()) ||
				    (slot[side].blockTop && slot[side].blockTop.ShouldBlockSwap()))
				{
					continue;
				}

				Slot a = slot;
				Slot b = slot[side];
				
				Move move = new Move(a.coord, b.coord);
				AnalizSwap(move);

				Solution moveSolutionA = MatchAnaliz(a);
				if (moveSolutionA != null)
				{
					move.potencial += moveSolutionA.potential;
				}

				Solution moveSolutionB = MatchAnaliz(b);
				if (moveSolutionB != null)
				{
					move.potencial += moveSolutionB.potential;
				}

				if (moveSolutionA != null && moveSolutionB != null)
				{
					move.solution = (moveSolutionA.potential > moveSolutionB.potential) ? moveSolutionA : moveSolutionB;
				}
				else move.solution = moveSolutionA != null ? moveSolutionA : moveSolutionB;

				// The second call restores the board: it reads the chips at the move's coordinates
				// again, now swapped, and exchanges them back. X at from and Y at to become Y and
				// X, then X and Y again.
				AnalizSwap(move);

				if (move.potencial > 0)
				{
					moves.Add(move);
					if(forHint && move.solution.count == 3)
						return moves;
				}
			}
		}
		return moves;
	}

	/// <summary>
	/// Exchanges slot ownership only, leaving transforms untouched, so nothing animates. Does
	/// nothing if either slot lacks a chip.
	/// </summary>
	void AnalizSwap(Move move)
	{
		Chip a = Slot.GetSlot(move.from).chip;
		Chip b = Slot.GetSlot(move.to).chip;
		if (!a || !b) return;
		Slot slot = b.slot;
		a.slot.chip = b;
		slot.chip = a;
	}

	/// <summary>
	/// Scratch grid reused by MatchSolutions to mark cells whose chips are still unclaimed; each
	/// call clears its 64 cells.
	/// </summary>
	private static bool[,] MatchSolutionsMask = new bool[8,8];

	/// <summary>
	/// Shapes that GuidedShuffle plants. Each entry gives, per straight side in Utils.straightSides
	/// order, how many slots outward to fill with the chosen color; every entry is typed Three.
	/// </summary>
	private static MovePattern[] movePatterns = new MovePattern[]
	{
		new MovePattern { pattern = new int[] { 1, 1, 1, 0 }, type = Move.Type.Three },
		new MovePattern { pattern = new int[] { 0, 1, 1, 1 }, type = Move.Type.Three },
		new MovePattern { pattern = new int[] { 1, 0, 1, 1 }, type = Move.Type.Three },
		new MovePattern { pattern = new int[] { 1, 1, 0, 1 }, type = Move.Type.Three },
		new MovePattern { pattern = new int[] { 0, 2, 1, 0 }, type = Move.Type.Three },
		new MovePattern { pattern = new int[] { 2, 0, 1, 0 }, type = Move.Type.Three },
		new MovePattern { pattern = new int[] { 0, 1, 0, 2 }, type = Move.Type.Three },
		new MovePattern { pattern = new int[] { 1, 0, 0, 2 }, type = Move.Type.Three },
		new MovePattern { pattern = new int[] { 1, 2, 0, 0 }, type = Move.Type.Three },
		new MovePattern { pattern = new int[] { 2, 1, 0, 0 }, type = Move.Type.Three },
		new MovePattern { pattern = new int[] { 0, 0, 1, 2 }, type = Move.Type.Three },
		new MovePattern { pattern = new int[] { 0, 0, 2, 1 }, type = Move.Type.Three }
	};

	/// <summary>
	/// Scratch table of up to 7 matching chips per side; MatchAnaliz fills at most 2 per side, and
	/// readers stop at the first null.
	/// </summary>
	private static Chip[,] MatchAnalizList = new Chip[4, 7];

	/// <summary>
	/// Matching run length per side from the last MatchAnaliz call. MatchAnalizGetSolutionPattern
	/// reads it, so that call must directly follow the analysis.
	/// </summary>
	public static int[] MatchAnalizSideCount = new int[4];

	private static int2 MatchAnalizKey = new int2();

	/// <summary>
	/// Checked in order and the first hit wins, so the Five entries come before TL, Four and Three.
	/// Each entry gives the exact run length required per side; 0 means that side is not checked
	/// and its chips are left out of the solution. MatchAnaliz sums indices 0 and 1 as vertical and
	/// 2 and 3 as horizontal.
	/// </summary>
	private static SolutionPattern[] patterns = new SolutionPattern[]
	{
		new SolutionPattern { pattern = new int[] { 2, 2, 0, 0 }, type = Solution.Type.Five },
		new SolutionPattern { pattern = new int[] { 0, 0, 2, 2 }, type = Solution.Type.Five },
		new SolutionPattern { pattern = new int[] { 0, 2, 2, 0 }, type = Solution.Type.TL },
		new SolutionPattern { pattern = new int[] { 2, 0, 2, 0 }, type = Solution.Type.TL },
		new SolutionPattern { pattern = new int[] { 0, 2, 0, 2 }, type = Solution.Type.TL },
		new SolutionPattern { pattern = new int[] { 2, 0, 0, 2 }, type = Solution.Type.TL },
		new SolutionPattern { pattern = new int[] { 1, 1, 2, 0 }, type = Solution.Type.TL },
		new SolutionPattern { pattern = new int[] { 1, 1, 0, 2 }, type = Solution.Type.TL },
		new SolutionPattern { pattern = new int[] { 2, 0, 1, 1 }, type = Solution.Type.TL },
		new SolutionPattern { pattern = new int[] { 0, 2, 1, 1 }, type = Solution.Type.TL },
		new SolutionPattern { pattern = new int[] { 0, 0, 2, 1 }, type = Solution.Type.Four },
		new SolutionPattern { pattern = new int[] { 0, 0, 1, 2 }, type = Solution.Type.Four },
		new SolutionPattern { pattern = new int[] { 2, 1, 0, 0 }, type = Solution.Type.Four },
		new SolutionPattern { pattern = new int[] { 1, 2, 0, 0 }, type = Solution.Type.Four },
		new SolutionPattern { pattern = new int[] { 0, 0, 2, 0 }, type = Solution.Type.Three },
		new SolutionPattern { pattern = new int[] { 0, 0, 0, 2 }, type = Solution.Type.Three },
		new SolutionPattern { pattern = new int[] { 2, 0, 0, 0 }, type = Solution.Type.Three },
		new SolutionPattern { pattern = new int[] { 0, 2, 0, 0 }, type = Solution.Type.Three },
		new SolutionPattern { pattern = new int[] { 0, 0, 1, 1 }, type = Solution.Type.Three },
		new SolutionPattern { pattern = new int[] { 1, 1, 0, 0 }, type = Solution.Type.Three }
	};

	/// <summary>
	/// Sorts solutions by potential, highest first, then keeps each one only if none of its cells
	/// was claimed by a solution kept before it, so a line found from several heads is handled
	/// once. For each kept solution it may create a special chip, counts the match type and whether
	/// it was direct or a cascade, crushes affected blocks and destroys matching chips. It then
	/// hands all kept solutions to MatchMeter and waits until destruction and board work finish.
	/// </summary>
	IEnumerator MatchSolutions(List<Solution> solutions)
	{
		bool br = true;
		Debug.Log("<color=green>[STATE]\t</color>\tMatchSolutions");
		solutions.Sort(delegate(Solution x, Solution y)
		{
			if (x.potential == y.potential)
			{
				return 0;
			}
			if (x.potential > y.potential)
			{
				return -1;
			}
			return 1;
		});

		int width = LevelProfile.Main.width;
		int height = LevelProfile.Main.height;
		Array.Clear(MatchSolutionsMask, 0, 64);
		int2 key = new int2();
		Slot slot = null;
		for (key.x = 0; key.x < width; key.x++)
		{
			for (key.y = 0; key.y < height; key.y++)
			{
				slot = Slot.GetSlot(key);
				MatchSolutionsMask[key.x, key.y] =
					slot && slot.chip;
			}
		}
		List<Solution> final_solutions = new List<Solution>();
		{
			foreach (Solution s1 in solutions)
			{
				bool breaker = false;
				foreach (Chip c1 in s1.chips)
				{
					if (!MatchSolutionsMask[c1.slot.x, c1.slot.y])
					{
						breaker = true;
						break;
					}
				}
				if (breaker)
				{
					continue;
				}
				final_solutions.Add(s1);
				foreach (Chip c1 in s1.chips)
				{
					MatchSolutionsMask[c1.slot.x, c1.slot.y] = false;
				}
			}
		}
		{
			foreach (Solution s in final_solutions)
			{
				int t = -1;
				// combinations is sorted by priority in Awake, so the first entry whose shape
				// rules fit the solution decides the special chip. For a horizontal exact entry
				// with minCount 5, a solution with hCount 4 is skipped. A chip is created only
				// when the head is a simple chip.
				foreach (Combinations c in combinations)
				{
					if (c.square && !s.q)
					{
						continue;
					}
					if (!c.square)
					{
						if (c.horizontal && !s.h)
						{
							continue;
						}
						if (c.horizontal && c.exact && c.minCount > s.hCount)
						{
							continue;
						}
						if (c.vertical && !s.v)
						{
							continue;
						}
						if (c.vertical && c.exact && c.minCount > s.vCount)
						{
							continue;
						}
						if (c.tl)
						{
							if (!(s.h && s.v))
							{
								continue;
							}
						}
						if (c.minCount > s.count)
						{
							continue;
						}
					}
					if (s.head.IsSimple())
					{
						FieldAssistant.main.GetNewEnchanter(s.head.slot.coord, c.chip, s.head.slot.transform.position, s);
						break;
					}
				}
				switch (s.pattern.type)
				{
					case Solution.Type.Three:
						Match3Count++;
						SharedCore.Messenger.Broadcast(SessionAssistantEvents.OnMatch3, s);
						break;
					case Solution.Type.Four:
						Match4Count++;
						SharedCore.Messenger.Broadcast(SessionAssistantEvents.OnMatch4, s);
						break;
					case Solution.Type.TL:
						MatchTlCount++;
						SharedCore.Messenger.Broadcast(SessionAssistantEvents.OnMatchTL, s);
						break;
					case Solution.Type.Five:
						Match5Count++;
						SharedCore.Messenger.Broadcast(SessionAssistantEvents.OnMatch5, s);
						break;
				}
				bool isCascade = s.isCascade();
				if (!isCascade)
				{
					DirectMatchCount++;
				}
				else if (isCascade == br)
				{
					CascadeMatchCount++;
				}
				// Blocks and chips are touched only when every chip in the solution is matchable.
				// Affected blocks crush in descending priority.
				if (s.chips.Count((Chip x) => !x.IsMatcheble()) == 0)
				{
					List<IBlock> affectedBlocks = FieldAssistant.main.GetAffectedBlocks(s.chips);
					affectedBlocks = affectedBlocks.OrderByDescending(b => b.GetPriority()).ToList();
					foreach (IBlock block in affectedBlocks)
					{
						block.BlockCrush(s.chips);
					}
					foreach (Chip chip in s.chips)
					{
						// Only chips of the solution's color or of universal color are destroyed.
						if (chip.id == s.id || chip.IsUniversalColor())
						{
							if (!chip.slot)
							{
								continue;
							}
							slot = chip.slot;
							if (chip.movementID > t)
							{
								t = chip.movementID;
							}
							// Score per chip is 2^(count-3)/count: a three gives 1/3 per chip and
							// a five gives 4/5 per chip.
							chip.SetScore(Mathf.Pow(2f, s.count - 3) / (float)s.count);
							chip.solution = s;

							FieldAssistant.main.NeighbourChipCrush(s, slot.coord);
							
							chip.DestroyChip();
						}
					}
				}

				// Orders the chips by movementID, most recently moved first.
				s.chips.Sort(delegate(Chip a, Chip b)
				{
					if (a.movementID > b.movementID)
					{
						return -1;
					}
					if (a.movementID == b.movementID)
					{
						return 0;
					}
					//No need to double-check this. 
					//If b > a, it will sort them that way. If a == b, it will sort them in place. That's all you need.
					return 1;
				});
			}
			MatchMeter.main.ProcessSolutions(final_solutions);
			
			while (isChipDestroyPaused() || busyCount > 0)
			{
				yield return null;
			}
		}
	}

	/// <summary>
	/// Ids rise by one per call; Reset returns the counter to 0.
	/// </summary>
	public int GetMovementID()
	{
		lastMovementId++;
		return lastMovementId;
	}

	/// <summary>
	/// Does nothing unless the board is live. Without force, it returns if any normal move or any
	/// CRB chip with a swap target exists. Otherwise it counts a shuffle, shows the banner, and
	/// rearranges swappable unblocked chips: a simple random shuffle, then a guided one, then a CRB
	/// repositioning, stopping at the first that yields a move. isShuffleFailed is set when no slot
	/// is eligible or when the CRB step finds nothing to do.
	/// </summary>
	public IEnumerator Shuffle(bool force)
	{
		Debug.Log("<color=green>[STATE]\t</color>\tShuffle");
		
		if (!isPlaying)
		{
			yield break;
		}

		ControlAssistant.main.EnableUIInput(false);

		var moves = FindMoves(false);
		if (moves.Count > 0 && !force)
		{
			ControlAssistant.main.EnableUIInput();
			yield break;
		}

		var swappableCRBSlots = Slot.GetFiltered(s =>
			s.chip && s.chip.logic.GetChipType() == "CRBChip" && s.chip.logic.GetSwappableSlots().Count > 0);

		if (swappableCRBSlots.Count > 0 && !force)
		{
			ControlAssistant.main.EnableUIInput();
			yield break;
		}
		SharedCore.Messenger.Broadcast(SessionAssistantEvents.OnShuffleStart);
		ShuffleCount++;
		yield return ShowShuffleStartText();

		List<Slot> eligibleSlots = Slot.all.FindAll(x => x.chip && x.chip.logic.IsSwappable() && !(x.block && x.block.ShouldBlockSwap()) && !(x.blockTop && x.blockTop.ShouldBlockSwap())).RandomizeOrder(rnd).ToList();
		if (eligibleSlots.Count == 0)
		{
			isShuffleFailed = true;
			ControlAssistant.main.EnableUIInput();
			yield break;
		}
		yield return HidePieces(eligibleSlots);

		// Looks for the lowest color id from 0 to 8 that at least three eligible chips share; the
		// simple and guided shuffles run only when one exists.
		int chipIDAtLeastThree = -1;
		for (int i = 0; i < 9; i++)
		{
			if (eligibleSlots.Count(x => x.chip.id == i) >= 3)
			{
				chipIDAtLeastThree = i;
				break;
			}
		}

		if (chipIDAtLeastThree != -1)
		{
			SimpleShuffle(eligibleSlots);
			if (FindMoves().Count > 0)
			{
				yield return ShowPieces(eligibleSlots);
				ControlAssistant.main.EnableUIInput();
				SharedCore.Messenger.Broadcast(SessionAssistantEvents.OnShuffleStop);
				yield break;
			}

			GuidedShuffle(eligibleSlots, chipIDAtLeastThree);
			if (FindMoves().Count > 0)
			{
				yield return ShowPieces(eligibleSlots);
				ControlAssistant.main.EnableUIInput();
				SharedCore.Messenger.Broadcast(SessionAssistantEvents.OnShuffleStop);
				yield break;
			}
		}

		if(!CRBShuffle(eligibleSlots))
		{
			isShuffleFailed = true;
		}

		yield return ShowPieces(eligibleSlots);
		SharedCore.Messenger.Broadcast(SessionAssistantEvents.OnShuffleStop);
		ControlAssistant.main.EnableUIInput();
	}

	/// <summary>
	/// Takes CRB chips that have no swap target, in random order, and tries to place one where it
	/// can act. It looks for an eligible slot whose chip the CRB accepts and which has swappable
	/// slots of its own, then swaps the CRB into one of those slots at random and stabilizes,
	/// protecting the CRB's new slot and the candidate. Returns true after the first success and
	/// false if nothing fits.
	/// </summary>
	private bool CRBShuffle(List<Slot> eligibleSlots)
	{
		var sourceSlots = Slot.GetFiltered(s => s.chip
		                                        && s.chip.logic.GetChipType() == "CRBChip"
		                                        && s.chip.logic.GetSwappableSlots().Count == 0)
			.RandomizeOrder(rnd)
			.ToList();
		if(sourceSlots.Count == 0)
		{
			return false;
		}

		foreach(var sourceSlot in sourceSlots)
		{
			var crb = sourceSlot.chip.GetComponent<CRBChip>();

			var useableSlots = eligibleSlots.Where(s => s.chip
			                                            && s != crb.chip.slot
			                                            && crb.IsSwappableWith(s.chip)).RandomizeOrder(rnd).ToList();

			foreach(var swapCandidate in useableSlots)
			{
				var swapTargets = swapCandidate.chip.logic.GetSwappableSlots();

				if(swapTargets.Count > 0)
				{
					var targetLocation = swapTargets.GetRandomSeeded();
					
					Swap(crb.chip, targetLocation.chip);
					StabilizeGrid(eligibleSlots, new List<Slot>{crb.chip.slot, swapCandidate});
					
					return true;
				}
			}
			
		}

		return false;
	}
	
	/// <summary>
	/// Gets a completely randomized board
	/// </summary>
	void SimpleShuffle(List<Slot> eligibleSlots)
	{
		// Swaps each index in the first half of the list with a random index, skipping self swaps
		// and same-colored pairs; 20 slots give at most 10 swaps. StabilizeGrid then breaks any
		// ready-made matches.
		for (int i = 0; i < eligibleSlots.Count / 2; i++)
		{
			int randomIndex = rnd.Next(0, eligibleSlots.Count);

			Chip tempChip = eligibleSlots[i].chip;
			Chip swapChip = eligibleSlots[randomIndex].chip;

			if (i != randomIndex && tempChip.id != swapChip.id)
			{
				Swap(tempChip, swapChip);
			}
		}

		StabilizeGrid(eligibleSlots);
	}

	/// <summary>
	/// Takes the first slot, in shuffled order, that has at least one fitting pattern, and picks
	/// one of its patterns at random. Each cell of that pattern not already holding the chosen
	/// color receives a chosen-color chip taken from outside the pattern. The filled cells are then
	/// protected while StabilizeGrid breaks other matches.
	/// </summary>
	void GuidedShuffle(List<Slot> eligibleSlots, int pieceID)
	{
		if (pieceID == -1) return;
			
		List<Chip> eligiblePieces = eligibleSlots.Where(slot => slot.chip.id == pieceID).Select(slot => slot.chip).ToList();

		foreach (var eSlot in eligibleSlots)
		{
			List<List<Slot>> moves = GetPossibleMoves(eligibleSlots, eSlot);

			if (moves.Count > 0)
			{
				List<Slot> selectedMove = moves.GetRandomSeeded();

				foreach (var moveSlot in selectedMove)
				{
					if (moveSlot.chip.id == pieceID) continue;

					Chip pieceToPlace = eligiblePieces.Find(x =>
					{
						return !selectedMove.Contains(x.slot);
					});

					Swap(pieceToPlace, moveSlot.chip);
				}

				StabilizeGrid(eligibleSlots, selectedMove);
				break;
			}
		}
	}

	/// <summary>
	/// For each move pattern, walks outward from the slot by the pattern's count on each side; any
	/// missing or ineligible slot rejects that pattern. Accepted patterns return the slots walked,
	/// without the starting slot.
	/// </summary>
	List<List<Slot>> GetPossibleMoves(List<Slot> eligibleSlots, Slot slot)
	{
		List<List<Slot>> possibleMoves = new List<List<Slot>>();

		foreach (MovePattern moveType in movePatterns)
		{
			List<Slot> scannedSlots = new List<Slot>();
			bool moveFailed = false;

			for (int sideIndex = 0; sideIndex < Utils.straightSides.Length; sideIndex++)
			{
				Side side = Utils.straightSides[sideIndex];
				int2 sideOffest = Utils.matchSideOffsets[side][0];
				int stepCount = moveType.pattern[sideIndex];
				bool isLoop = false;
				for (int i = 1; i <= stepCount; i++)
				{
					Slot sS = Slot.GetSlot(slot.coord + i * sideOffest);
					if (!sS || !eligibleSlots.Contains(sS))
					{
						isLoop = true;
						break;
					}
					scannedSlots.Add(sS);
				}
				if (isLoop)
				{
					moveFailed = true;
					break;
				}
			}
			if (!moveFailed)
			{
				possibleMoves.Add(scannedSlots);
			}
		}
		return possibleMoves;
	}
	
	/// <summary>
	/// Repeatedly takes the first current solution and swaps one random eligible chip of it with a
	/// random chip outside both the solution and the exceptions. It stops when no solutions remain
	/// or after 101 attempts.
	/// </summary>
	void StabilizeGrid(List<Slot> eligibleSlots, List<Slot> exceptions = null)
	{
		if (exceptions == null)
		{
			exceptions = new List<Slot>();
		}

		List<Slot> swapableSlots = eligibleSlots.Except(exceptions).ToList();
		List<Solution> solutions = new List<Solution>();
		FindSolutions(solutions);

		int attempts = 0;
		while (solutions.Count > 0)
		{
			if(attempts > 100) break;
			
			Solution s = solutions[0];

			List<Chip> pieceList = s.chips.Where(c => eligibleSlots.Contains(c.slot)).ToList();
			List<Slot> availableSlots = swapableSlots.Except(s.chips.Select(chip => chip.slot)).ToList();

			Swap(pieceList.GetRandomSeeded(), availableSlots.GetRandomSeeded().chip);
			
			solutions.Clear();
			FindSolutions(solutions);

			attempts++;
		}
	}
	
	/// <summary>
	/// Shows the banner for one second, returns to the previous dialog, and waits for UI
	/// animations.
	/// </summary>
	IEnumerator ShowShuffleStartText()
	{
		UIAssistant.main.ShowDialog("ShuffleBanner");
		yield return new WaitForSeconds(1f);
		UIAssistant.main.ShowPreviousDialog();
		while (UIAssistant.animationCount > 0)
		{
			yield return null;
		}
	}

	IEnumerator HidePieces(List<Slot> eligibleSlots)
	{
		foreach (Slot slot in eligibleSlots)
		{
			slot.chip.Play("ShuffleStart");
			ContentAssistant.main.GetItem("ShuffleSmokeBurst", slot.transform.position);
		}
		yield return new WaitForSeconds(0.43f);
	}

	/// <summary>
	/// Also sets isPlaying true, making the board live again after a shuffle.
	/// </summary>
	IEnumerator ShowPieces(List<Slot> eligibleSlots)
	{
		yield return new WaitForSeconds(0.33f);
		foreach (Slot slot in eligibleSlots)
		{
			slot.chip.Play("ShuffleFinish");
		}
		yield return new WaitForSeconds(0.5f);
		isPlaying = true;
	}

	/// <summary>
	/// Appends one solution per slot that has one, so a straight three is found once from each of
	/// its three chips; MatchSolutions removes the overlaps.
	/// </summary>
	void FindSolutions(List<Solution> solutions)
	{
		Debug.Log("<color=green>[STATE]\t</color>\tFindSolutions");
		for (int slotIndex = 0; slotIndex < Slot.all.Count; slotIndex++)
		{
			Slot slot = Slot.all[slotIndex];
			Solution s = MatchAnaliz(slot);

			if (s != null)
			{
				solutions.Add(s);
			}
		}
	}

	/// <summary>
	/// Broadcasts the hint start every time but keeps only one hint coroutine running.
	/// </summary>
	public void StartHint()
	{
		SharedCore.Messenger.Broadcast(SessionAssistantEvents.OnHintStart);
		if (hintCoroutine != null)
		{
			return;
		}
		hintCoroutine = StartCoroutine(Hint());
	}

	/// <summary>
	/// Bumps hintEventCount only when a running hint is stopped.
	/// </summary>
	public void StopHint()
	{
		SharedCore.Messenger.Broadcast(SessionAssistantEvents.OnHintStop);
		if (hintCoroutine == null)
		{
			return;
		}
		StopCoroutine(hintCoroutine);
		hintCoroutine = null;
		hintEventCount++;
	}

	/// <summary>
	/// After 5 seconds, flashes the chips of one move. The moves are randomized and then sorted by
	/// solution pattern type, highest enum value first, so ties are picked at random; FindMoves in
	/// hint mode may stop early at a three. With no normal move, it flashes the first CRB chip that
	/// has a swap target, together with one random target. The current hintEventCount is passed to
	/// Flashing.
	/// </summary>
	IEnumerator Hint()
	{
		yield return new WaitForSeconds(5f);

		var moves = FindMoves(true).RandomizeOrder().OrderByDescending(x => x.solution.pattern.type).ToList();
		if (moves.Count > 0)
		{
			foreach (Chip ch in moves[0].solution.chips)
			{
				ch.Flashing(hintEventCount);
			}

			yield break;
		}
		var CRBChipSlots = Slot.GetFiltered(s =>
			s.chip && s.chip.logic.GetChipType() == "CRBChip").RandomizeOrder(rnd).ToList();
		if (CRBChipSlots.Count > 0)
		{
			foreach (var slot in CRBChipSlots)
			{
				var swappableList = slot.chip.logic.GetSwappableSlots();
				
				if(swappableList.Count == 0)
					continue;
				
				var move = swappableList.GetRandomSeeded();
				slot.chip.Flashing(hintEventCount);
				move.chip.Flashing(hintEventCount);
				break;
			}
		}
	}

	/// <summary>
	/// Counts same-color or universal-color neighbours, up to 2 on each straight side, stopping at
	/// a gap, another color or an unmatchable chip. With fewer than 2 on both axes there is no
	/// match. Otherwise the first fitting pattern decides which sides join. Side counts {1,0,2,0}
	/// match {0,0,2,0}, a Three made of the head plus the two chips on side 2, and the single chip
	/// on side 0 is left out. Counts {0,0,2,1} match the Four entry, giving 4 chips and hCount 4.
	/// </summary>
	public Solution MatchAnaliz(Slot slot)
	{
		if (slot.chip == null)
		{
			return null;
		}
		if (!slot.chip.IsMatcheble())
		{
			return null;
		}
		Array.Clear(MatchAnalizList, 0, 28);
		Array.Clear(MatchAnalizSideCount, 0, 4);
		Slot s = null;
		for (int sideIndex = 0; sideIndex < Utils.straightSides.Length; sideIndex++)
		{
			Side side = Utils.straightSides[sideIndex];
			int2 sideOffset = Utils.SideOffset(side);
			for (int i = 0; i < 2; i++)
			{
				MatchAnalizKey.x = slot.coord.x + sideOffset.x * (i + 1);
				MatchAnalizKey.y = slot.coord.y + sideOffset.y * (i + 1);
				s = Slot.GetSlot(MatchAnalizKey);
				if (s == null || s.chip == null)
				{
					break;
				}
				if (s.chip.id != slot.chip.id && !s.chip.IsUniversalColor())
				{
					break;
				}
				if (!s.chip.IsMatcheble())
				{
					break;
				}
				
				MatchAnalizList[sideIndex, i] = s.chip;
				MatchAnalizSideCount[sideIndex] = i + 1;
			}
		}
		int horizCount = MatchAnalizSideCount[2] + MatchAnalizSideCount[3];
		int vertiCount = MatchAnalizSideCount[0] + MatchAnalizSideCount[1];
		if (horizCount < 2 && vertiCount < 2)
		{
			return null;
		}
		Solution solution = new Solution();
		solution.chips = new List<Chip>(5);
		solution.chips.Add(slot.chip);
		solution.head = slot.chip;
		solution.h = false;
		solution.v = false;
		
		int potential = 0;
		
		SolutionPattern sp = MatchAnalizGetSolutionPattern();
		
		for (int i = 0; i < 4; i++)
		{
			if (sp.pattern[i] != 0)
			{
				for (int j = 0; j < 7; j++)
				{
					Chip c = MatchAnalizList[i, j];
					if (c == null)
					{
						break;
					}
					solution.chips.Add(c);
					potential += c.GetPotencial();
				}
				if (i == 0 || i == 1)
				{
					solution.v = true;
				}
				if (i == 2 || i == 3)
				{
					solution.h = true;
				}
			}
		}
		solution.pattern = sp;
		solution.hCount = (solution.h ? (horizCount + 1) : 0);
		solution.vCount = (solution.v ? (vertiCount + 1) : 0);
		solution.count = solution.chips.Count;
		solution.x = slot.x;
		solution.y = slot.y;
		solution.id = slot.chip.id;
		solution.potential = potential;
		// For a three, the head moves to the first other chip stamped with the current swapEvent,
		// so the chip the player just swapped in heads the solution.
		if (sp.type == Solution.Type.Three)
		{
			foreach (Chip c in solution.chips)
			{
				if (c.swapEvent == swapEvent && c != solution.head)
				{
					solution.head = c;
					break;
				}
			}
		}
		return solution;
	}

	/// <summary>
	/// Returns the first pattern whose nonzero entries all equal the current side counts, or null
	/// when none fits.
	/// </summary>
	public static SolutionPattern MatchAnalizGetSolutionPattern()
	{
		SolutionPattern result = null;
		for (int i = 0; i < patterns.Length; i++)
		{
			SolutionPattern sp = patterns[i];
			result = sp;
			for (int j = 0; j < 4; j++)
			{
				if (sp.pattern[j] != 0 && sp.pattern[j] != MatchAnalizSideCount[j])
				{
					result = null;
					break;
				}
			}
			if (result != null)
			{
				break;
			}
		}
		return result;
	}

	/// <summary>
	/// Immediately swaps both slots and positions and gives both chips fresh movement ids; the
	/// shuffles use it because no animation is wanted. Does nothing for missing or identical chips,
	/// unswappable chips or blocked slots.
	/// </summary>
	public void Swap(Chip a, Chip b)
	{
		if (!a || !b)
			return;
		if (a == b)
			return;
		if (!a.logic.IsSwappable() || !b.logic.IsSwappable())
			return;
		if ((a.slot.block && a.slot.block.ShouldBlockSwap())
		    || (b.slot.block && b.slot.block.ShouldBlockSwap()))
			return;
		if ((a.slot.blockTop && a.slot.blockTop.ShouldBlockSwap())
		    || (b.slot.blockTop && b.slot.blockTop.ShouldBlockSwap()))
			return;

		a.movementID = GetMovementID();
		b.movementID = GetMovementID();
		
		var slotA = a.slot;
		var slotB = b.slot;
		slotB.chip = a;
		slotA.chip = b;
		a.transform.position = slotB.transform.position;
		b.transform.position = slotA.transform.position;
	}
	
	/// <summary>
	/// To replace chipCounts[] and targetReachedChipCounts[]
	/// </summary>
	public void IncrementCollectionCount(CollectionType type, int increment = 1)
	{
		// The bracelet charm counter rises for its type whether or not that type is a level
		// target. While a profile is loaded, non-target types stop here; targets update their
		// count, the score and the target display.
		if (type == CurrentBraceletCharmType)
		{
			TemporaryCharmCollectionCount += increment;
		}
		if (LevelProfile.Main != null && !LevelProfile.Main.IsTarget(type, true))
		{
			return;
		}
		if (!collectionTargetCounts.ContainsKey(type))
		{
			collectionTargetCounts[type] = 0;
		}
		collectionTargetCounts[type] = collectionTargetCounts[type] + increment;
		CalculateScore();
		
		if (TargetAreaInGame.main)
		{
			TargetAreaInGame.main.UpdateTargets();
		}
	}

	/// <summary>
	/// To replace chipCounts[] and targetReachedChipCounts[]
	/// </summary>
	public int GetCollectionCount(CollectionType type)
	{
		// The indexer throws for a type with no entry; Reset adds an entry for every level target.
		return collectionTargetCounts[type];
	}
	

	/// <summary>
	/// To replace CountTargetReachedChips()
	/// </summary>
	public bool IsTargetReached(CollectionTargetData ctd)
	{
		// Reached once the collected count meets or passes the target count.
		return collectionTargetCounts[ctd.type] >= ctd.count;
	}

	/// <summary>
	/// Used to set targets as reached - Allows the target test labels to actually be used as targets in the playtesting levels
	/// </summary>
	public void SetTargetReached(CollectionTargetData ctd, int less = 1, int mul = 1)
	{
		//support for editors testing
		int val = ctd.count - less;
		// Sets the count to the target minus less, floored at 0, times mul: target 20 with the
		// defaults gives 19, one short of the target, and target 3 with less 5 gives 0.
		if (val < 0)
			val = 0;
		collectionTargetCounts[ctd.type] = val * mul;
		Log.Message("SRD set target reached, less " + less + "  targetType = " + ctd.type +"  now="+ collectionTargetCounts[ctd.type] + "  targ="+ctd.count);
	}

	/// <summary>
	/// To replacee IsTargetReached2()
	/// </summary>
	public bool IsTargetReached(CollectionType type)
	{
		CollectionTargetData ctd = LevelProfile.Main.GetCollectionTargets().Find(ct => ct.type == type);
		return IsTargetReached(ctd);
	}

	/// <summary>
	/// To replace all tgt num and check it's completed
	/// </summary>
	public bool IsAllTargetsReached()
	{
		// False without a level profile. Targets that are null or have no count entry are skipped,
		// so a level with no targets counts as complete.
		if (LevelProfile.Main == null)
		{
			return false;
		}
		var collectionTargets = LevelProfile.Main.GetCollectionTargets();
		if (collectionTargets != null)
		{
			for(int i = 0; i < collectionTargets.Count; ++i)
			{
				CollectionTargetData t = collectionTargets[i];
				if(t == null || !collectionTargetCounts.ContainsKey(t.type))
				{
					continue;
				}
				
				if (collectionTargetCounts[t.type] < t.count)
				{
					return false;
				}
			}
		}
		return true;
	}

	/// <summary>
	/// Set by Shuffle when no arrangement works; PreTurnState reads it and clears it.
	/// </summary>
	bool isShuffleFailed = false;

	void DispatchPiecesCollectedEvent()
	{
		if (Level.CurrentProgressionType != ProgressionType.MainMap)
		{
			return;
		}
	}

	/// <summary>
	/// The score is the collected share of all target counts times 100000, truncated, plus the
	/// leftover-moves bonus. Targets of 10 and 20 with 5 and 20 collected give 25/30 × 100000 =
	/// 83333, plus extraMovesScore. Every level target must have a count entry.
	/// </summary>
	public void CalculateScore()
	{
		int t = 0;
		int s = 0;
		List<CollectionTargetData> mapTargets = LevelProfile.Main.GetCollectionTargets();
		foreach (CollectionTargetData tg in mapTargets)
		{
			t += tg.count;
			s += collectionTargetCounts[tg.type];
		}
		score = (int)(((float)s / (float)t) * 100000f) + extraMovesScore;
	}

	/// <summary>
	/// Recomputes the score and copies session statistics into GameplayData for reporting. The
	/// stars earned now are read from saved data, so on a win the bookkeeping that stores stars
	/// must run first; the gain over the starting count is floored at 0. A CRB id of 0 is stored as
	/// null.
	/// </summary>
	void PopulateEndingGameplayDatas(bool isSessionSucceeded)
	{
		CalculateScore();

		GameplayData.Instance.Score = score;

		if (Level.CurrentProgressionType == ProgressionType.MainMap)
		{
			GameplayData.Instance.EarnedStarCount = UserData.GetStarCount(LevelProfile.Main.level);
		}
		else
		{
			LimitedTimeEventAssistant.EventBase eventForCurrentProgression = Level.ActiveEventForProgression(Level.CurrentProgressionType);
			if (eventForCurrentProgression == null)
			{
				Log.Error("On an event level, but no actual event found for it: " + Level.CurrentProgressionType);
				GameplayData.Instance.EarnedStarCount = 0;
			}
			else
			{
				GameplayData.Instance.EarnedStarCount = UserData.GetStarsForEventLevel(eventForCurrentProgression.Id, LevelProfile.Main.level);
			}
		}
		GameplayData.Instance.IncrementalEarnedStarCount = Mathf.Clamp(GameplayData.Instance.EarnedStarCount - GameplayData.Instance.AlreadyEarnedStarCount, 0, int.MaxValue);

		GameplayData.Instance.LevelPassed = isSessionSucceeded ? 1 : 0;
		GameplayData.Instance.LevelCompletionState = isSessionSucceeded ? LevelCompletionState.CompletedOnCurrentGame : LevelCompletionState.NotCompleted;
		GameplayData.Instance.MatchThreeCount = Match3Count;
		GameplayData.Instance.MatchFourCount = Match4Count;
		GameplayData.Instance.MatchTLCount = MatchTlCount;
		GameplayData.Instance.MatchFiveCount = Match5Count;
		GameplayData.Instance.DirectSwapMatchCount = DirectMatchCount; //CK-18970
		GameplayData.Instance.CascadeMatchCount = CascadeMatchCount; //CK-18970
		GameplayData.Instance.BoardShuffleCount = ShuffleCount;

		if(CRBUsedOnTheBoard == 0)
			GameplayData.Instance.CRBActivatedOnLevel = null;
		else
			GameplayData.Instance.CRBActivatedOnLevel = CRBUsedOnTheBoard;

		GameplayData.Instance.CRBUsedAmount = CRBUsedAmount;

		GameplayData.Instance.CRBColorBombActive = CRBColorBombsActive;
		GameplayData.Instance.CRBLineClearActive = CRBLineClearsActive;
		GameplayData.Instance.CRBEnchantmentPotionActive = CRBEnchantementPotionsActive;

		GameplayData.Instance.SetCurrentLevelStateData(LevelProfile.Main);
	}

	/// <summary>
	/// Writes session and per-slot state to the log; returns at once unless the board is live.
	/// </summary>
	public void LogDumpData()
	{
		
		if (!isPlaying)
		{
			return;
		}

		Debug.Log("----- DUMP START -----");
		
		StringBuilder sb = new StringBuilder();
		sb.AppendLine("[UI_ASSISTANT]");
		sb.AppendLine("animationCount: " + UIAssistant.animationCount);
		sb.AppendLine("IsThereAnyPopup: " + UIAssistant.main.isThereAnyPopup());
		sb.AppendLine("CurrentDialog == null: " + (UIAssistant.main.CurrentDialog == null));
		sb.AppendLine("CurrentDialog.Name: " + (UIAssistant.main.CurrentDialog != null ? UIAssistant.main.CurrentDialog.Name : "null"));
		
		sb.AppendLine("[SESSION_ASSISTANT]");
		
		sb.AppendLine("stars: " + stars);
		sb.AppendLine("busyCount: " + busyCount);
		sb.AppendLine("hintEventCount: " + hintEventCount);
		sb.AppendLine("matchCount: " + matchCount);
		sb.AppendLine("lastMovementId: " + lastMovementId);
		sb.AppendLine("swapEvent: " + swapEvent);
		sb.AppendLine("score: " + score);
		sb.AppendLine("extraMovesScore: " + extraMovesScore);
		sb.AppendLine("Match3Count: " + Match3Count);
		sb.AppendLine("Match4Count: " + Match4Count);
		sb.AppendLine("Match5Count: " + Match5Count);
		sb.AppendLine("MatchTlCount: " + MatchTlCount);
		sb.AppendLine("DirectMatchCount: " + DirectMatchCount);
		sb.AppendLine("CascadeMatchCount: " + CascadeMatchCount);
		sb.AppendLine("MovesTaken: " + MovesTaken);
		sb.AppendLine("ShuffleCount: " + ShuffleCount);
		sb.AppendLine("isPlaying: " + isPlaying);
		sb.AppendLine("isAutoPlay: " + isAutoplay);
		sb.AppendLine("gameOverState: " + gameOverState);
		sb.AppendLine("movesCount: " + movesCount);
		sb.AppendLine("countOfEachTargetCount: " + countOfEachTargetCount);
		sb.AppendLine("startTurnWithBoost: " + startTurnWithBoost);
		sb.AppendLine("isShuffleFailed: " + isShuffleFailed);
		sb.AppendLine("hintCoroutine: " + hintCoroutine);
		sb.AppendLine("collectionTargetCounts.Count: " + collectionTargetCounts.Count);
		sb.AppendLine("crbUsedOnLevel: " + ( (CRBUsedOnTheBoard != 0) ? CRBUsedOnTheBoard.ToString() : "null"));
		List<CollectionTargetData> collectionTargets = LevelProfile.Main.GetCollectionTargets();
		foreach (CollectionTargetData t in collectionTargets)
		{
			sb.AppendLine("collectionTargetCounts[t.type]: " + collectionTargetCounts[t.type]);
		}
		sb.AppendLine("dailyCollectionQuestCount: " + dailyCollectionQuestCount);
		sb.AppendLine("totalBubbleCount: " + totalBubbleCount);
		sb.AppendLine("fieldBubbleCount: " + fieldBubbleCount);
		sb.AppendLine("chipDestroyPauseCount: " + chipDestroyPauseCount);
		sb.AppendLine("blockAnimationPriority: " + blockAnimationPriority);
		
		Debug.Log(sb.ToString());
		
		Debug.Log("[SLOTS]");

		foreach (Slot s in Slot.all)
		{
			sb = new StringBuilder();
			sb.AppendLine(s.name);
			
			
			sb.AppendLine("slot.generator: " + s.generator);
			sb.AppendLine("slot.sugarDropSlot: " + s.sugarDropSlot);
			
			SlotGravity slotGravity = s.slotGravity;
			sb.AppendLine("slot.slotGravity: " + slotGravity);
			if (slotGravity)
			{
				sb.AppendLine("\tslot.slotGravity.GravityReactionDebugPosition: " + slotGravity.GravityReactionDebugPosition);
				sb.AppendLine("\tslot.slotGravity.fallingDirection: " + slotGravity.fallingDirection);
				sb.AppendLine("\tslot.slotGravity.gravityDirection: " + slotGravity.gravityDirection);
				sb.AppendLine("\tslot.slotGravity.shadow: " + slotGravity.shadow);
				sb.AppendLine("\tslot.slotGravity.slot: " + slotGravity.slot);
			}
			
			OverlayController sOCtrl = s.slotOverlay;
			sb.AppendLine("slot.slotOverlay: " + sOCtrl);
			
			if (sOCtrl)
			{
				sb.AppendLine("\tslot.slotOverlay.hideAnimName: " + sOCtrl.hideAnimName);
				sb.AppendLine("\tslot.slotOverlay.overlay: " + sOCtrl.overlay);
				sb.AppendLine("\tslot.slotOverlay.showAnimName: " + sOCtrl.showAnimName);
			}
			
			Chip c = s.chip;
			
			sb.AppendLine("slot.chip: " + c);
			
			if (c)
			{
				sb.AppendLine("\tslot.chip.id: " + c.id);
				sb.AppendLine("\tslot.chip.busy: " + c.busy);
				sb.AppendLine("\tslot.chip.chipPhysics: " + c.chipPhysics);
				sb.AppendLine("\tslot.chip.ChipPhysicsDebugPosition: " + c.ChipPhysicsDebugPosition);
				sb.AppendLine("\tslot.chip.slot: "+ c.slot);
				
				sb.AppendLine("\tslot.chip.destroying: " + c.Destroying);
				sb.AppendLine("\tslot.chip.IsPlaying(Flashing): " + c.IsPlaying("Flashing"));
				sb.AppendLine("\tslot.chip.IsPlaying(DestroyingPop): " + c.IsPlaying("DestroyingPop"));
				sb.AppendLine("\tslot.chip.IsPlaying(Destroying): " + c.IsPlaying("Destroying"));
				sb.AppendLine("\tslot.chip.transform.localPosition x: " + c.transform.localPosition.x.ToString() + ", y: " + c.transform.localPosition.y.ToString() + ", z:" + c.transform.localPosition.z.ToString());
				
				sb.AppendLine("\tslot.chip.chipType: " + c.chipType);
				sb.AppendLine("\tslot.chip.destroyable: " + c.destroyable);
				
				SimpleChip simpleChip = c.simpleChip;
				sb.AppendLine("\tslot.chip::SimpleChip: " + simpleChip);
				if (simpleChip)
				{
					sb.AppendLine("\t\tslot.chip::SimpleChip.IsCrushedThisTurn: " + simpleChip.IsCrushedThisTurn);
					sb.AppendLine("\t\tslot.chip::SimpleChip.IsTargetOfEnchantThisTurn: " + simpleChip.IsTargetOfEnchantThisTurn);
					sb.AppendLine("\t\tslot.chip::SimpleChip.WillBeClearedByEnchantThisTurn: " + simpleChip.WillBeClearedByEnchantThisTurn);
				}
				
				CollectableChip cC = c.collectableChip;
				sb.AppendLine("\tslot.chip.collectableChip: " + cC);
				
				if (cC)
				{
					sb.AppendLine("\t\tslot.chip.collectableChip: " + cC.collectionCount);
					sb.AppendLine("\t\tslot.chip.collectableChip: " + cC.isEnchanted());
				}
			}
			
			IBlock blockMiddle = s.block;
			sb.AppendLine("slot.block: " + blockMiddle);
			if (blockMiddle)
			{
				sb.AppendLine("\tslot.block.BlockName: " + blockMiddle.BlockName);
				sb.AppendLine("\tslot.block.IsCrushedThisTurn: " + blockMiddle.IsCrushedThisTurn);
				sb.AppendLine("\tslot.block.Level: " + blockMiddle.Level);
				sb.AppendLine("\tslot.block.slot: " + blockMiddle.slot);
			}
			
			IBlock blockTop = s.blockTop;
			sb.AppendLine("slot.block: " + blockTop);
			if (blockTop)
			{
				sb.AppendLine("\tslot.blockTop.BlockName: " + blockTop.BlockName);
				sb.AppendLine("\tslot.blockTop.IsCrushedThisTurn: " + blockTop.IsCrushedThisTurn);
				sb.AppendLine("\tslot.blockTop.Level: " + blockTop.Level);
				sb.AppendLine("\tslot.blockTop.slot: " + blockTop.slot);
			}
			
			IBlock blockBottom = s.blockBottom;
			sb.AppendLine("slot.blockBottom: " + blockBottom);
			if (blockBottom)
			{
				sb.AppendLine("\tslot.blockBottom.BlockName: " + blockBottom.BlockName);
				sb.AppendLine("\tslot.blockBottom.IsCrushedThisTurn: " + blockBottom.IsCrushedThisTurn);
				sb.AppendLine("\tslot.blockBottom.Level: " + blockBottom.Level);
				sb.AppendLine("\tslot.blockBottom.slot: " + blockBottom.slot);
			}
			
			Debug.Log(sb.ToString());
		}
		Debug.Log("----- DUMP END -----");
	}


	/// <summary>
	/// Broadcasts the level gameplay state's message; logs an error and stops if no state is
	/// assigned.
	/// </summary>
	private void LoadLevel()
	{
		if (LevelGameplayState == null)
		{
			Debug.LogError("Can't load into LevelGameplayState, state is null. Please assign state in unity editor");
			return;
		}
		
		SharedCore.Messenger.Broadcast(LevelGameplayState.Data.Message);
	}

	/// <summary>
	/// Charm type counted this session, set by InitializeCharmBraceletCollectionValues.
	/// </summary>
	public static CollectionType CurrentBraceletCharmType = CollectionType.NONE;

	/// <summary>
	/// Pieces of the charm type collected this session, reset at each session start.
	/// </summary>
	public static int TemporaryCharmCollectionCount = 0;
	
	private void LoadSCCMap()
	{
		SharedCore.Messenger.Broadcast(SkinnableCloudyClimbState.Data.Message);
	}

	private void LoadSLTLEMap()
	{
		SharedCore.Messenger.Broadcast(SkinnableLimitedTimeEventState.Data.Message);
	}

	private void LoadLTLEMap()
	{
		SharedCore.Messenger.Broadcast(LimitedTimeEventState.Data.Message);
	}

	/// <summary>
	/// Requests the royal tournament state, logging an error instead when none is assigned.
	/// </summary>
	public void ChangeStateToRoyalTournament()
	{
		if(RoyalTournamentState == null)
		{
			Debug.LogError("RoyalTournamentState == null. Can't load into RoyalTournament");
			return;
		}

		GameFlowAssistant.RequestStateChange(RoyalTournamentState);
	}

	public void OnLoadIntoMainMapRequest()
	{
		if(MainMapState == null)
		{
			Debug.LogError("MainMapState == null. Can't load into MainMapState");
			return;
		}

		GameFlowAssistant.RequestStateChange(MainMapState);
	}

	/// <summary>
	/// Waits until no loading screen or animation remains, then announces the return to the map,
	/// adding the level number when the last attempt succeeded.
	/// </summary>
	IEnumerator WaitForReturnToMapAndBroadcast()
	{
		while(UIAssistant.Instance.IsLoadingScreenOrAnimating)
		{
			yield return null;
		}

		SharedCore.Messenger.Broadcast(SessionAssistantEvents.OnReturnToMapFromLevel);
		if(LastLevelAttemptSuccessful)
		{
			SharedCore.Messenger.Broadcast(SessionAssistantEvents.OnReturnToMapFromSuccessfulLevel, LastSuccessfulLevel.level);
		}
	}

	/// <summary>
	/// Id of the CRB used this level, for analytics; 0 means none.
	/// </summary>
	public int CRBUsedOnTheBoard;

	public int totalBubbleCount;

	public int fieldBubbleCount;

	public int lastBubbleSpawnTurn;

	/// <summary>
	/// Nesting counter for chip destroy pauses; destruction is paused while it is above 0.
	/// </summary>
	int chipDestroyPauseCount;

	/// <summary>
	/// Per-chip animation priority; Reset clears it.
	/// </summary>
	Dictionary<Chip, int> blockAnimationPriority = new Dictionary<Chip, int>();

	/// <summary>
	/// Builds empty lists and arrays sized by ProjectParameters.ColorCount. For the serialized
	/// public lists, Unity's deserialization supplies the inspector values afterwards.
	/// </summary>
	public SessionAssistant()
	{
		this.combinations = new List<SessionAssistant.Combinations>();
		this.chipInfos = new List<SessionAssistant.ChipInfo>();
		this.blockInfos = new List<SessionAssistant.BlockInfo>();
		this.blockTopInfos = new List<SessionAssistant.BlockInfo>();
		this.blockBottomInfos = new List<SessionAssistant.BlockInfo>();
		this.countOfEachTargetCount = new int[ProjectParameters.ColorCount];
		this.colorMask = new int[ProjectParameters.ColorCount];
	}

	public int lastMovementId;

	/// <summary>
	/// Count of successful swaps this session. It stamps swapped chips and feeds bubble spawn
	/// timing and the head choice for a three.
	/// </summary>
	public int swapEvent;

	public int[] countOfEachTargetCount;

	public int hintEventCount;

	public int score;

	public int extraMovesScore;

	public int[] colorMask;
	
	/// <summary>
	/// Board-live flag: set in PreGameState and ShowPieces, cleared by Reset, ShowLosePopup and
	/// YouWin. Shuffle, CanIWait and LogDumpData check it.
	/// </summary>
	public bool isPlaying;

	/// <summary>
	/// When set, WaitForMove chooses moves by itself; a failed swap turns it off.
	/// </summary>
	public bool isAutoplay;

	public int matchCount;
	
	public int TargetCascadeLevel;

	int _movesCount;

	public int stars;

	public int CRBUsedAmount;
	public int CRBColorBombsActive;
	public int CRBLineClearsActive;
	public int CRBEnchantementPotionsActive;

	/// <summary>
	/// When set, WaitForMove returns without a swap, and TurnState clears it and skips its first
	/// match search.
	/// </summary>
	public bool startTurnWithBoost;
	public bool playFallInCascade;

	/// <summary>
	/// Holds CheckRemainingMoves while the out-of-moves offer is open; Continue clears it.
	/// </summary>
	private bool wait;

	public int levelsStarted;

	/// <summary>
	/// Shared by every session and created by InitializeRandomGenerator.
	/// </summary>
	public static System.Random rnd;

	/// <summary>
	/// Handle of the running hint coroutine, or null when none runs.
	/// </summary>
	public Coroutine hintCoroutine;

	/// <summary>
	/// Collected count per target type, read by IncrementCollectionCount, CalculateScore and the
	/// target checks.
	/// </summary>
	Dictionary<CollectionType, int> collectionTargetCounts = new Dictionary<CollectionType, int>();

	int dailyCollectionQuestCount;

	/// <summary>
	/// Filled by RegisterLevelEndCleanupPredicate and emptied in WaitForLevelEndCleanup.
	/// </summary>
	List<System.Func<bool>> _levelEndCleanupPredicates = new List<Func<bool>>();	

	#region Game States

	/// <summary>
	/// State assets used for transitions; each must be assigned in the inspector.
	/// </summary>
	[HeaderAttribute("Game states")]
	[RequiredAttribute("LevelGameplayState")]
	public State LevelGameplayState;
	
	[RequiredAttribute("MainMapState")]
	public State MainMapState;

	[RequiredAttribute("RoyalTournamentState")]
	public State RoyalTournamentState;

	[RequiredAttribute("SkinnableCloudyClimbState")]
	public State SkinnableCloudyClimbState;

	[RequiredAttribute("SkinnableLimitedTimeEventState")]
	public State SkinnableLimitedTimeEventState;

	[RequiredAttribute("LimitedTimeEventState")]
	public State LimitedTimeEventState;

	#endregion

	#region Cloudy Climb Cache Values
	
	/// <summary>
	/// Event level stored by InitializeCloudyClimbProgressCache before the event's progress
	/// restarts at 1.
	/// </summary>
	public static int CurrentCloudyClimbLevel = 0;

	#endregion

	#region Cache values avoid memory churn
	
	/// <summary>
	/// A 0.3 second pause between pre-game and CRB boost activations.
	/// </summary>
	WaitForSeconds _waitBetweenBoostActivations = new WaitForSeconds(0.3f);
	
	List<IEnumerator> _additionalBoostIntros = new List<IEnumerator>();
	WaitForSeconds _waitBetweenAdditionalBoostActivations = new WaitForSeconds(0.01f);
	/// <summary>
	/// Set by SkipTutorialStep. WaitForMove and the tutorial's waits end early while it is true,
	/// and each tutorial step resets it.
	/// </summary>
	bool skipTutStep = false;

	/// <summary>
	/// True while Tutorial runs; SkipTutorialStep and DoPostRegularBoostActivations check it.
	/// </summary>
	bool inTut = false;
	#endregion

	[Serializable]
	public class ChipInfo
	{
		public string name = string.Empty;
		public string contentName = string.Empty;
		public bool color = true;
		public string shirtName = string.Empty;
	}

	[Serializable]
	public class BlockInfo
	{
		public int levelCount;
		public bool chip;
		public string name = string.Empty;
		public string contentName = string.Empty;
		public string shirtName = string.Empty;
	}

	/// <summary>
	/// Inspector-configured rule that maps a match shape to a special chip name; MatchSolutions
	/// applies the first rule in priority order that fits. square requires a square solution and
	/// skips the other checks. Otherwise, tl requires both axes, exact makes minCount apply to the
	/// axis count, and minCount bounds the total chip count.
	/// </summary>
	[Serializable]
	public class Combinations
	{
		public int priority;
		public string chip;
		public bool tl;
		public bool exact;
		public bool square;
		public bool horizontal = true;
		public bool vertical = true;
		public int minCount = 4;
	}

	/// <summary>
	/// Result of the level; None keeps GameRoutine looping.
	/// </summary>
	public enum GameOverState
	{
		None = 0,
		Succeeded = 1,
		Failed = 2
	}
}
