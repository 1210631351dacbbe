/*
 * Runs the region map's level button: it shows one of three views (regular level, region
 * completed, no levels left), keeps the localized level number label current, and sends reward
 * stars flying after a level. It reacts to messenger events and mostly queues input-locking
 * coroutine flow operations on the main map state rather than animating directly. On a
 * map-operation request where the current level has changed, it broadcasts a target request and
 * gathers the responders into _starShootTargets. It then sorts them by StarsShootDirection, queues
 * one staggered star flight per target, and queues the label-change animation. The static flags
 * _pendingAnimation and _regionCompletedSeen are shared by every instance; they block UI
 * refreshes, clicks and repeated completion handling while region transition animations run.
 */
using I2.Loc;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class RegionLevelButtonUI : MonoBehaviour
{
	/// <summary>
	/// Sets the order in which the stars leave for their targets.
	/// </summary>
	public enum MapStarsShootDirection
	{
		LeftToRight,
		RightToLeft,
		RadialClockwise,
		RadialCounterClockwise
	}

	[SerializeField]
	private ProgressionType _mapType = ProgressionType.MainMap;

	[Header("Buttons")]
	[Space]
	[SerializeField, Sirenix.OdinInspector.Required]
	private Button _levelButton;

	[SerializeField, Sirenix.OdinInspector.Required]
	private Button _regionCompletedButton;

	[Header("Views")]
	[Space]
	[SerializeField, Sirenix.OdinInspector.Required]
	private GameObject _completeView;

	[SerializeField, Sirenix.OdinInspector.Required]
	private GameObject _regularView;

	[SerializeField, Sirenix.OdinInspector.Required]
	private GameObject _noLevelsView;

	[Header("Text labels")]
	[SerializeField]
	private TextMeshProUGUI _levelLabel;

	public string StarSquishAnimationName = "LevelButton_StarSquish";
	public string AppearAnimationName = "LevelButton_In";
	public string NextAnimationName = "LevelButton_InNextRegion";
	public string OutAnimationName = "LevelButton_Out";
	public string LevelButton_LevelChange = "LevelButton_LevelChange";

	public Transform RegionFXSourceRoot;

	private FlyingObjectOnSceneOperation _mapEventsStarFx;

	public float AppearAnimationDelay = 1f;
	public float NextAnimationDelay = 1f;

	/// <summary>
	/// Static, so it is shared by every instance. While it is true, UpdateUI does nothing,
	/// SetViewCompletion never picks the no-levels view, and level button clicks are refused.
	/// </summary>
	private static bool _pendingAnimation = false;
	/// <summary>
	/// Set to false when a main-map max-completed level starts. While false, UpdateLevelButton
	/// leaves the label text unchanged.
	/// </summary>
	private bool _canUpdateLevelNumber = true;

	[Header("Operation priorities")]
	public MapFlowPriorityType StarFlyOperationPriority = MapFlowPriorityType.MapFXFlyOperations;
	public MapFlowPriorityType LevelNumberUpdatePriority = MapFlowPriorityType.MapFXReturnOperations;
	public MapFlowPriorityType OnRegionCompletedOperationPriority = MapFlowPriorityType.RegionTransitionCompleted;
	public MapFlowPriorityType OnRegionTransitionOperationPriority = MapFlowPriorityType.RegionTransitionCompleted;

	[Header("Stars shoot behaviour")]
	public MapStarsShootDirection StarsShootDirection = MapStarsShootDirection.RadialClockwise;

	public Transform AnimationParent;
	private Vector3 _cachedAnimParentScale;

	private CanvasGroup _canvasGroup;

	public Animation m_Animation;

	private bool _isFtue = false;
	/// <summary>
	/// Static, so the FTUE check in Init takes effect only for the first instance that runs Init.
	/// </summary>
	private static bool _hasCheckedFtue = false;

	private static bool _regionCompletedSeen = false;

	/// <summary>
	/// Level last written into the label. OnMapOperationRequest skips the post-level flow while the
	/// current level still equals it, and the value -1 makes the first request go ahead.
	/// </summary>
	private int _cachedLevelForProgressionCheck = -1;
	/// <summary>
	/// The placeholder part of the translation, "{0}" by default, which is replaced with the level
	/// number.
	/// </summary>
	private string _locLevelNum = "{0}";
	private string _locDefaultText = string.Empty;

	/// <summary>
	/// A HashSet, so a target that responds more than once still receives only one star per flow.
	/// </summary>
	private HashSet<IPostLevelFlowStarTarget> _starShootTargets = new HashSet<IPostLevelFlowStarTarget>();

	[Header("Sounds")]
	[Space]


	[Header("Star impact sound")]
	public string[] StarImpact = new string[]
	{
		"charm_star_impacts1",
		"charm_star_impacts2",
		"charm_star_impacts3"
	};

	/// <summary>
	/// All three views are hidden after Init, so nothing shows until an update or a queued
	/// animation chooses one.
	/// </summary>
	private void Awake()
	{
		if (m_Animation == null)
		{
			m_Animation = GetComponent<Animation>();
		}
		_cachedAnimParentScale = AnimationParent.localScale;

		SharedCore.Messenger.AddListener("RegionManager.UpdateRegionUiEvent", UpdateUI);
		SharedCore.Messenger.AddListener("MessengerEvents.MainMapStateSceduleMapOperations", OnMapOperationRequest);
		SharedCore.Messenger.AddListener<IPostLevelFlowStarTarget>("MessageEvents.MapFXOperationsOnPostLevelTargetResponce_IPostLevelFlowStarTarget", OnPostLevelTargetResponse);
		SharedCore.Messenger.AddListener("MessageEvents.MapFXOperationsOnStatStartsFly", OnStarStartsFly);
		SharedCore.Messenger.AddListener<bool>("MessengerEvents.MainMapStateOnRegionCompleted", OnRegionCompleted);
		SharedCore.Messenger.AddListener("MessengerEvents.MainMapStateOnRegionTransition", OnRegionTransition);
		SharedCore.Messenger.AddListener<ProgressionType>(SessionAssistantEvents.OnMaxCompletedLevelStarted, DisableLevelButtonUpdate);
		Init();

		_regularView.SetActive(false);
		_completeView.SetActive(false);
		_noLevelsView.SetActive(false);
	}

	private void OnDestroy()
	{
		SharedCore.Messenger.RemoveListener("RegionManager.UpdateRegionUiEvent", UpdateUI);
		SharedCore.Messenger.RemoveListener("MessengerEvents.MainMapStateSceduleMapOperations", OnMapOperationRequest);
		SharedCore.Messenger.RemoveListener<IPostLevelFlowStarTarget>("MessageEvents.MapFXOperationsOnPostLevelTargetResponce_IPostLevelFlowStarTarget", OnPostLevelTargetResponse);
		SharedCore.Messenger.RemoveListener("MessageEvents.MapFXOperationsOnStatStartsFly", OnStarStartsFly);
		SharedCore.Messenger.RemoveListener<bool>("MessengerEvents.MainMapStateOnRegionCompleted", OnRegionCompleted);
		SharedCore.Messenger.RemoveListener("MessengerEvents.MainMapStateOnRegionTransition", OnRegionTransition);
		SharedCore.Messenger.RemoveListener<ProgressionType>(SessionAssistantEvents.OnMaxCompletedLevelStarted, DisableLevelButtonUpdate);
	}

	private void DisableLevelButtonUpdate(ProgressionType progressionType)
	{
		if (progressionType == ProgressionType.MainMap)
		{
			_canUpdateLevelNumber = false;
		}
	}

	public void OnPostLevelTargetResponse(IPostLevelFlowStarTarget nodeTarget)
	{
		_starShootTargets.Add(nodeTarget);
	}

	/// <summary>
	/// The target request is broadcast just before _starShootTargets is read. Only targets that
	/// responded during that broadcast, or earlier, take part in this flow.
	/// </summary>
	private void OnMapOperationRequest()
	{
		_isFtue = false;

		if (_cachedLevelForProgressionCheck == MonoSingleton<ApiManager>.Instance.CurrentLevel)
		{
			return;
		}

		SharedCore.Messenger.Broadcast("MessageEvents.MapFXOperationsOnPostLevelTargetRequest");
		OnRegionNodeObjectsResponse();
		DoLevelNumberUpdate();
	}

	private void InitOperation()
	{
		// Looked up lazily and kept after the first successful lookup.
		if (_mapEventsStarFx == null)
		{
			_mapEventsStarFx = OperationHelper.GetOperationComponent<FlyingObjectOnSceneOperation>(MonoService<RegionManager>.Instance.MainMap_StarFly);
		}
	}

	private void OnPostLevelFlowStarStartFlying()
	{
		SharedCore.Messenger.Broadcast("MessageEvents.MapFXOperationsOnStatStartsFly");
	}

	private void OnRegionNodeObjectsResponse()
	{
		Debug.Log("[RegionNode] Started");

		if (_starShootTargets == null)
		{
			Debug.LogError("regionNodes == null");
			return;
		}

		if (!_starShootTargets.Any())
		{
			Debug.LogError("regionNodes == null");
			return;
		}

		if (MonoService<RegionManager>.Instance == null)
		{
			Debug.LogError("(RegionManager.Instance == null)");
			return;
		}

		InitOperation();

		if (_mapEventsStarFx == null)
		{
			Debug.LogError("_mapEventsStarFx == null, can't start operations");
			return;
		}

		// A deferred query that keeps only targets that have a target and are scheduled.
		var enabledRegionNodes = _starShootTargets.Where(node =>
			node.HasTarget() &&
			node.IsScheduled());

		IEnumerable<IPostLevelFlowStarTarget> finalRegionNodesSorted;

		// The two radial cases use the same comparer in opposite directions, so their orders are
		// reverses of each other apart from ties.
		switch (StarsShootDirection)
		{
			case MapStarsShootDirection.LeftToRight:
				finalRegionNodesSorted = enabledRegionNodes.OrderBy(node => node, new FlowTargetsLinearComparer());
				break;
			case MapStarsShootDirection.RightToLeft:
				finalRegionNodesSorted = enabledRegionNodes.OrderByDescending(node => node, new FlowTargetsLinearComparer());
				break;
			case MapStarsShootDirection.RadialClockwise:
				finalRegionNodesSorted = enabledRegionNodes.OrderByDescending(node => node, new FlowTargetsRadialComparer(RegionFXSourceRoot.position));
				break;
			case MapStarsShootDirection.RadialCounterClockwise:
				finalRegionNodesSorted = enabledRegionNodes.OrderBy(node => node, new FlowTargetsRadialComparer(RegionFXSourceRoot.position));
				break;
			default:
				finalRegionNodesSorted = enabledRegionNodes.ToList();
				Debug.LogError("Sorting for type: " + StarsShootDirection + " is not implemented");
				break;
		}

		// The waits are staggered: with DelayBetweenStars 0.2, the stars start after 0.2, 0.4, 0.6
		// seconds and so on.
		var starShootDelay = MonoService<RegionManager>.Instance.DelayBetweenStars;
		var fromTimeLine = starShootDelay;

		int subOperationId = 0;

		if (finalRegionNodesSorted == null)
		{
			Debug.LogError("finalRegionNodesSorted == null");
			return;
		}

		Camera UICamera = CameraUIHelper.GetUICamera();
		Camera MapCamera = CameraUIHelper.GetMapCamera();
		Camera UIMapCamera = CameraUIHelper.GetUIMapCamera();

		// numStars is passed to every star's callback so the impact sound can depend on a star's
		// place in the sequence.
		int numStars = finalRegionNodesSorted.Count();
		foreach (var node in finalRegionNodesSorted)
		{
			Debug.Log("[RegionNode] " + node + " " + node.GetTargetPosition());

			// Copied into a local so each lambda captures its own index; capturing subOperationId
			// would give every lambda its final value.
			int starId = subOperationId;
			FlowOperationBase op = _mapEventsStarFx.GetFlyOperationToTransform(
					source: RegionFXSourceRoot,
					destination: node.GetTargetTransform(),
					sourceCamera: UICamera,
					destinationCamera: MapCamera,
					flyObjCamera: UIMapCamera,
					onOperationStarted: OnPostLevelFlowStarStartFlying,
					onSubOperationCompleted: (id) => OnSubOperationCompleted(starId, numStars),
					onCompleted: node.OnTargetHit,
					amount: 1,
					operationPriority: RegionManager.GetFlowPriority(StarFlyOperationPriority),
					operationName: "Map-PostLevelFlow-StarsFlying",
					coroutineOwner: MonoSingleton<CharmKing>.Instance,
					waitBeforeStart: fromTimeLine);

			fromTimeLine += starShootDelay;

			SharedCore.Messenger.Broadcast("MessengerEvents.MainMapStateAddOperation", op);

			subOperationId++;
		}

		// Cleared so the next flow uses only fresh responses.
		_starShootTargets.Clear();

		Debug.Log("[RegionNode] Finished");
	}

	/// <summary>
	/// Sound choice by star count. One star plays sound 0. Two stars play 0, then 2. With three or
	/// more, the last plays 2, the second-to-last plays 1, and all others play 0. Example with 4
	/// stars: ids 0 and 1 play [0], id 2 plays [1], id 3 plays [2]. Two or more stars need
	/// StarImpact to have at least three entries.
	/// </summary>
	private void OnSubOperationCompleted(int id, int amountOfStars)
	{
		Debug.Log("OnSubOperationCompleted id: " + id);

		if (amountOfStars == 1)
		{
			AudioAssistant.Shot(StarImpact[0]);
			return;
		}

		if (amountOfStars == 2)
		{
			var audio = (id == 0) ? StarImpact[0] : StarImpact[2];
			AudioAssistant.Shot(audio);
			return;
		}

		if (amountOfStars >= 3)
		{
			var audio = string.Empty;
			if (id + 2 == amountOfStars)// second last
			{
				audio = StarImpact[1];
			}
			else if (id + 1 == amountOfStars) // last
			{
				audio = StarImpact[2];
			}
			else
			{
				audio = StarImpact[0];
			}
			AudioAssistant.Shot(audio);
			return;
		}
	}


	/// <summary>
	/// When the current region is not loaded, nothing is queued and label updates are allowed
	/// again.
	/// </summary>
	private void DoLevelNumberUpdate()
	{
		if (!MonoService<RegionManager>.Instance.IsCurrentRegionLoaded())
		{
			_canUpdateLevelNumber = true;
			return;
		}

		OperationInputLockAdapter op = new OperationInputLockAdapter(new CoroutineFlowOperation(
			PlayLevelChange(),
			RegionManager.GetFlowPriority(LevelNumberUpdatePriority),
			"LevelButton_LevelChange",
			MonoService<RegionManager>.Instance));

		SharedCore.Messenger.Broadcast("MessengerEvents.MainMapStateAddOperation", (FlowOperationBase)op);
	}

	private IEnumerator PlayLevelChange()
	{
		m_Animation.Play(LevelButton_LevelChange);
		yield return new WaitWhile(() => m_Animation.isPlaying);
	}

	private void OnStarStartsFly()
	{
		if (m_Animation != null)
		{
			m_Animation.Play(StarSquishAnimationName);
		}
	}

	[Sirenix.OdinInspector.Button]
	private void OnRegionCompleted(bool instant)
	{
		if (_regionCompletedSeen)
		{
			return;
		}

		_regionCompletedSeen = true;

		if (instant)
		{
			SetViewCompletion(true);
		}
		else
		{
			_pendingAnimation = true;
			SetViewCompletion(false);

			OperationInputLockAdapter op = new OperationInputLockAdapter(new CoroutineFlowOperation(
				PlayCompletedAnimation(),
				RegionManager.GetFlowPriority(OnRegionCompletedOperationPriority),
				"LevelButton_InNext",
					MonoService<RegionManager>.Instance));

			SharedCore.Messenger.Broadcast("MessengerEvents.MainMapStateAddOperation", (FlowOperationBase)op);
		}
	}

	[Sirenix.OdinInspector.Button]
	private void OnRegionTransition()
	{
		_regionCompletedSeen = false;
		_pendingAnimation = true;

		_canUpdateLevelNumber = true;
		_isFtue = false;

		_regularView.gameObject.SetActive(false);
		_completeView.gameObject.SetActive(false);
		_noLevelsView.gameObject.SetActive(false);

		OperationInputLockAdapter op = new OperationInputLockAdapter(new CoroutineFlowOperation(
		PlayAppearAnimation(),
		RegionManager.GetFlowPriority(OnRegionTransitionOperationPriority),
		"LevelButton_In",
			MonoService<RegionManager>.Instance));

		SharedCore.Messenger.Broadcast("MessengerEvents.MainMapStateAddOperation", (FlowOperationBase)op);
	}

	/// <summary>
	/// UI input stays disabled for the whole sequence. _pendingAnimation is cleared before
	/// UpdateLevelButton so that SetViewCompletion can choose the no-levels view.
	/// </summary>
	private IEnumerator PlayAppearAnimation()
	{
		ControlAssistant.main.DisableUIInput();

		yield return new WaitForSeconds(AppearAnimationDelay);
		_pendingAnimation = false;
		UpdateLevelButton();

		if (m_Animation != null)
		{
			m_Animation.Play(AppearAnimationName);
		}
		yield return new WaitWhile(() => m_Animation.isPlaying);

		ControlAssistant.main.EnableUIInput();
	}

	/// <summary>
	/// Plays the out animation, swaps the view while the button is hidden, then plays the
	/// next-region animation.
	/// </summary>
	private IEnumerator PlayCompletedAnimation()
	{
		ControlAssistant.main.DisableUIInput();

		yield return new WaitForSeconds(NextAnimationDelay);
		if (m_Animation != null)
		{
			m_Animation.Play(OutAnimationName);

			yield return new WaitWhile(() => m_Animation.isPlaying);

			_pendingAnimation = false;
			UpdateLevelButton();


			m_Animation.Play(NextAnimationName);
			yield return new WaitWhile(() => m_Animation.isPlaying);
		}

		// Re-enables label updates that DisableLevelButtonUpdate may have turned off.
		_canUpdateLevelNumber = true;
		ControlAssistant.main.EnableUIInput();
	}

	private void Init()
	{
		_levelButton.onClick.RemoveAllListeners();
		_levelButton.onClick.AddListener(OnLevelButtonClicked);

		if (_levelLabel)
		{
			var loc = _levelLabel.gameObject.GetComponent<Localize>();
			if (loc)
			{
				var term = loc.Term;
				if (LocalizationManager.TryGetTermTranslation(term, out _locDefaultText))
				{
					// The placeholder runs from the first "{" to the first "}", both included. For
					// example, "Level {0}" gives "{0}".
					int index = _locDefaultText.IndexOf("{");
					int lastIndex = _locDefaultText.IndexOf("}");
					_locLevelNum = _locDefaultText.Substring(index, lastIndex - index + 1);
				}
				else
				{
					Debug.LogError("Can't get translation for term: " + term);
				}
			}
		}
		else
		{
			Debug.LogError("Can't get TextMeshProUGUI - _levelLabel from region level button UI");
		}

		_regionCompletedButton.onClick.RemoveAllListeners();
		_regionCompletedButton.onClick.AddListener(OnRegionCompletedClicked);

		//if for some reason map quit without FTUE, we want to play FTUE again
		_isFtue = !_hasCheckedFtue && Preloader.IsFtue;
		if (!_isFtue)
		{
			// The current level is cached so the first map-operation request does nothing unless
			// the level has changed. During FTUE the value stays at -1, so that request does run
			// the flow.
			_cachedLevelForProgressionCheck = MonoSingleton<ApiManager>.Instance.CurrentLevel;
		}


		_hasCheckedFtue = true;
	}

	public void UpdateUI()
	{
		if (_pendingAnimation)
		{
			return;
		}

		UpdateLevelButton();
	}

	/// <summary>
	/// If the current region is loaded, the regular view and label are shown; otherwise the
	/// completed view is shown.
	/// </summary>
	private void UpdateLevelButton()
	{
		if (MonoService<RegionManager>.Instance.IsCurrentRegionLoaded())
		{
			SetViewCompletion(false);

			if (_canUpdateLevelNumber)
			{
				UpdateLevelLabel();
			}

			_levelLabel.gameObject.SetActive(true);
		}
		else
		{
			SetViewCompletion(true);
		}
	}

	private void SetViewCompletion(bool completed)
	{
		// The no-levels view takes priority over the other two whenever all levels are completed
		// and no animation is pending.
		if (_pendingAnimation == false && MonoService<RegionManager>.Instance.IsAllLevelsCompleted())
		{
			_noLevelsView.SetActive(true);
			_regularView.SetActive(false);
			_completeView.SetActive(false);
		}
		else
		{
			_noLevelsView.SetActive(false);
			_levelButton.gameObject.SetActive(!completed);
			_regularView.SetActive(!completed);

			_regionCompletedButton.gameObject.SetActive(completed);
			_completeView.SetActive(completed);
		}
	}

	/// <summary>
	/// Only the MainMap progression type loads a level; any other type does nothing.
	/// </summary>
	public void OnLevelButtonClicked()
	{
		if (_pendingAnimation)
		{
			Debug.LogError("RegionLevelButtonUI has pending animation but input is enabled. Please fix input blocker");
			return;
		}

		if (_mapType == ProgressionType.MainMap)
		{
			Level.LoadAndStartMainMapLevel(MonoSingleton<ApiManager>.Instance.CurrentLevel, false, false);
		}
	}

	public void OnRegionCompletedClicked()
	{
		// Blocks UpdateUI and level clicks until a transition animation clears the flag.
		_pendingAnimation = true;
		SharedCore.Messenger.Broadcast("MessengerEvents.MainMapStateOnMapStateRequest");
	}

	/// <summary>
	/// Forces a label update even if DisableLevelButtonUpdate has turned updates off.
	/// </summary>
	public void OnAnimationTriggerUpdateLevelLabel()
	{
		_canUpdateLevelNumber = true;
		UpdateLevelLabel();
	}


	private void UpdateLevelLabel()
	{
		if (_levelLabel == false)
		{
			Debug.LogError("_levelLabel is unassigned");
			return;
		}

		if (_isFtue == true)   // we dont want to update for FTUE level
		{
			return;
		}

		// Falls back to level 1 when no ApiManager instance exists.
		int level = MonoSingleton<ApiManager>.Instance ? MonoSingleton<ApiManager>.Instance.CurrentLevel : 1;

		if (string.IsNullOrEmpty(_locDefaultText))
		{
			{
				_levelLabel.text = level.ToString();
				Debug.LogError("_locDefaultText is null or empty. can't update region level button ui with correct localization");
				return;
			}
		}

		if (string.IsNullOrEmpty(_locLevelNum))
		{
			{
				_levelLabel.text = level.ToString();
				Debug.LogError("_locLevelNum is null or empty. can't update region level button ui with correct localization");
				return;
			}
		}

		// Example: "Level {0}" with level 12 becomes "Level 12".
		_levelLabel.text = _locDefaultText.Replace(_locLevelNum, level.ToString());

		// Cached only after a successful localized write. The fallback paths above return before
		// this line, so they leave the cache unchanged.
		_cachedLevelForProgressionCheck = level;
	}
}
