/*
 * Drives the main progression map, which one instance registers as the static `main`. It answers
 * Messenger commands to show, hide, enable and refresh the map, and tracks whether the game state
 * machine is in the map's own state. When the camera moves, regions that overlap the view are
 * activated and their background sprites are loaded from Resources or, failing that, from an asset
 * bundle. Regions that leave the view are deactivated and lose their sprites. On entering the map
 * state, or on regaining focus, it starts one opening-dialogs coroutine on the CharmKing singleton
 * that waits for initialization, then steps through announcements, offers and queued sequences
 * ordered by priority.
 */
using UnityEngine;
using System.Collections;
using System.Linq;
using System.Collections.Generic;
using Sirenix.OdinInspector;
using SharedCore;
using Debug = UnityEngine.Debug;

using GameStateMachine = SharedCore.FiniteStateMachine;

/// <summary>
/// Each Awake overwrites Map.main, so the most recently awakened instance is the one other code
/// reaches through it.
/// </summary>
public class Map : MonoBehaviour
{
	/// <summary>
	/// Broadcast with this map as the argument just before each drain of the opening-sequence
	/// queue, so listeners can call RegisterOpeningSequenceRequest and have their coroutines run in
	/// that drain.
	/// </summary>
	public const string InitializingFirstOpeningDialogsMessage = "Map.InitializingFirstOpeningDialogsMessage";
	public const string InitializingLastOpeningDialogsMessage = "Map.InitializingLastOpeningDialogsMessage";

	public static string TAG = "[Map]";

	/// <summary>
	/// Inserted between "HD/" and "w" plus the region id to form the Resources path; for example,
	/// "Map/" with region 3 gives "HD/Map/w3".
	/// </summary>
	public string backgroundResourcesPath;
	public const ProgressionType MapProgressionType = ProgressionType.MainMap;

	/// <summary>
	/// Shared by all Map instances; counts calls to UnloadRegionBackground, including calls for
	/// regions that had no sprite, and triggers Resources.UnloadUnusedAssets once it passes five.
	/// </summary>
	private static int regionUnloadCount = 0;

	[Header("References")]
	[Required("Please assign MapCamera component")]
	[Space(12), SerializeField]
	private MapCamera _mapCamera;
	public Camera MapCamera
	{
		get { return _mapCamera ? _mapCamera.Camera : null; }
	}

	[SerializeField]
	[Required("Please assign map gameobject")]
	private GameObject _mapContent;

	[Required("Please assign MapAvatarMovement object")]
	[SerializeField]
	private MapAvatarMovement _mapAvatarMovement;

	[SerializeField]
	[Required("Please assign MapRegionAssistant object")]
	private MapRegionAssistant _mapRegionAssistant;

	[Space(12), SerializeField]
	[Header("Level Dot Prefabs")]
	protected AssetByGuidBundleReference levelDotLockedPrefab;
	[SerializeField]
	protected AssetByGuidBundleReference levelDotActivePrefab;
	[SerializeField]
	protected AssetByGuidBundleReference levelDotUnlockedPrefab;
	[SerializeField]
	protected AssetByGuidBundleReference levelDotUnlockedGoldPrefab;
	[SerializeField]
	protected AssetByGuidBundleReference levelDotChallengePrefab;

	[Header("Chest")]
	[SerializeField]
	protected AssetByGuidBundleReference levelDotChestBronzePrefab;
	[SerializeField]
	protected AssetByGuidBundleReference levelDotChestSilverPrefab;
	[SerializeField]
	protected AssetByGuidBundleReference levelDotChestGoldPrefab;

	[SerializeField]
	protected AssetByGuidBundleReference[] levelDotActiveStreakPrefab;

	[Header("Level Dot Animation Events")]
	public AssetByGuidBundleReference prefabLevelDotCharmPulse;
	/// <summary>
	/// Holds the coroutine that blocks panning while a visible region's background loads; while it
	/// is non-null, UpdateRegionsVisibility starts no second wait.
	/// </summary>
	private Coroutine waitBackgroundLoad;
	/// <summary>
	/// Regions whose bundle load handed back no asset; the blocking wait ends for them and they are
	/// not waited on again until HideRegion removes them, so a later show retries the load.
	/// </summary>
	private HashSet<MapRegion> failedRegionBackgrounds = new HashSet<MapRegion>();
	public bool IsWaitingForBackgroundLoad
	{
		get { return waitBackgroundLoad != null; }
	}

	[Space(12), SerializeField]
	[Header("States")]
	private GameStateMachine.State _mapState;
	public bool IsCurrentState { get; private set; }

	/// <summary>
	/// Bundle searched for the region's "w&lt;id&gt;.jpg" when the Resources lookup yields no
	/// sprite.
	/// </summary>
	const string MapRegionAssetBundle = "baked_core";

	/// <summary>
	/// Non-null only while DoRefreshMap runs; OnMapShown starts no new refresh routine while it is
	/// set.
	/// </summary>
	private IEnumerator _mapRerfeshRoutine;

	public static Map main;

	/// <summary>
	/// Falls back to an empty array when the assistant is missing, so the loops over regions do
	/// nothing and GetRegionFromId returns null.
	/// </summary>
	private MapRegion[] _regions
	{
		get
		{
			if(_mapRegionAssistant == null)
			{
				Debug.LogError("Trying to get regions before map object loaded");
				return new MapRegion[0];
			}
			return _mapRegionAssistant.Regions;
		}
	}

	/// <summary>
	/// Cached level-up challenge event, re-queried only when it is null or has expired.
	/// </summary>
	private LevelUpChallengeEvent _currentLUCEvent = null;

	/// <summary>
	/// Time of the last focus loss or of the last announcement re-enable; compared with the current
	/// time when focus returns.
	/// </summary>
	private System.DateTime _lastPauseTime;

	/// <summary>
	/// Starts true from Awake so the first opening run can show announcements; after a focus return
	/// it is true only if the pause lasted long enough while the map was the current state.
	/// </summary>
	private bool _isShowEventAnnouncements = false;

	private bool _isLoseFocus = false;

	private IEnumerator _showOpeningDialogsRoutine;

	/// <summary>
	/// Starts true so the first entry into the map state shows the opening dialogs;
	/// SceduleShowOpeningDialogs sets it again, and IsShowOpeningDialogsRoutine treats it as a
	/// running routine.
	/// </summary>
	private bool _pendingOpenDialogsShow = true;

	/// <summary>
	/// With 1.0, an absence of 59 minutes leaves announcements off, while one of 61 minutes turns
	/// them back on.
	/// </summary>
	public float HoursToTriggerShowAnnouncementPopup = 1.0f;


	/// <summary>
	/// Pairs of priority and coroutine; the lowest key runs first and each entry is removed just
	/// before it runs.
	/// </summary>
	List<KeyValuePair<int, IEnumerator>> _queuedOpeningSequences = new List<KeyValuePair<int, IEnumerator>>();
	/// <summary>
	/// Stops the queue drain after the sequence that is running; cleared when a drain ends and when
	/// the opening routine is stopped.
	/// </summary>
	bool _interruptRequestedOpeningSequences = false;

	#region MonoBehaviour

	/// <summary>
	/// AddLifetimeListeners runs first so that OnStateChanged_State is already handled when the
	/// current state is requested below.
	/// </summary>
	void Awake()
	{
		Map.main = this;
		inOpeningSequences = false;
		Log.Message("AWAKE FROM THE DEEP!  " + this.GetType() + "  " + name);
		AddLifetimeListeners();
		_isShowEventAnnouncements = true;

		// This listener exists only while the request is broadcast, so only a reply sent during
		// that broadcast reaches OnStateChanged; later changes arrive through the lifetime
		// listener.
		Messenger.AddListener<GameStateMachine.State>(MessengerEvents.GameFlowAssistant.CurrentStateResponce_State, OnStateChanged);
		Messenger.Broadcast(MessengerEvents.GameFlowAssistant.CurrentStateRequested);
		Messenger.RemoveListener<GameStateMachine.State>(MessengerEvents.GameFlowAssistant.CurrentStateResponce_State, OnStateChanged);
		// Kept outside the lifetime lists and removed separately in OnDestroy.
		Messenger.AddListener(MessengerEvents.MapOnMapStateRequest, ReguestMapStateChange);
	}

	void OnDestroy()
	{
		RemoveLifetimeListeners();
		Messenger.RemoveListener(MessengerEvents.MapOnMapStateRequest, ReguestMapStateChange);
	}

	/// <summary>
	/// Each subscription here has a matching removal in RemoveLifetimeListeners; adding one without
	/// the other leaves a destroyed map attached to ApiManager or Messenger.
	/// </summary>
	private void AddLifetimeListeners()
	{
		ApiManager.OnFriendsUpdated += RefreshAvatars;
		ApiManager.OnUserUpdated += Refresh;
		Messenger.AddListener(MessengerEvents.MapOnMainMapHidden, StopOpeningDialogRoutine);
		Messenger.AddListener<int>(MessengerEvents.MapCenterMapToLevel, CenterMapToLevel);
		Messenger.AddListener(MessengerEvents.MapShowMapCommand, ShowMap);
		Messenger.AddListener(MessengerEvents.MapHideMapCommand, HideMap);
		Messenger.AddListener(MessengerEvents.MapOnMapShown, OnMapShown);
		Messenger.AddListener(SessionAssistantEvents.OnGoToLTLEMap, StopOpeningDialogRoutine);
		Messenger.AddListener<GameStateMachine.State>(MessengerEvents.GameFlowAssistant.OnStateChanged_State, OnStateChanged);
		Messenger.AddListener(MessengerEvents.MapRefreshMapCommand, RefreshMap);
		Messenger.AddListener(MessengerEvents.MapRefresh, Refresh);
		Messenger.AddListener(MessengerEvents.MapIsAllRegionsLoadedRequest, IsAllRegionsLoadedRequest);
		Messenger.AddListener(MessengerEvents.MapEnableMap, EnableMap);
		Messenger.AddListener(MessengerEvents.MapDisableMap, DisableMap);
		Messenger.AddListener(MessengerEvents.MapShowOpeningDialogs, ShowOpeningDialogs);
		Messenger.AddListener(MessengerEvents.MapSceduleShowOpeningDialogs, SceduleShowOpeningDialogs);
	}
    
	private void RemoveLifetimeListeners()
	{
		ApiManager.OnFriendsUpdated -= RefreshAvatars;
		ApiManager.OnUserUpdated -= Refresh;
		Messenger.RemoveListener(MessengerEvents.MapOnMainMapHidden, StopOpeningDialogRoutine);
		Messenger.RemoveListener<int>(MessengerEvents.MapCenterMapToLevel, CenterMapToLevel);
		Messenger.RemoveListener(MessengerEvents.MapShowMapCommand, ShowMap);
		Messenger.RemoveListener(MessengerEvents.MapHideMapCommand, HideMap);
		Messenger.RemoveListener(MessengerEvents.MapOnMapShown, OnMapShown);
		Messenger.RemoveListener(SessionAssistantEvents.OnGoToLTLEMap, StopOpeningDialogRoutine);
		Messenger.RemoveListener<GameStateMachine.State>(MessengerEvents.GameFlowAssistant.OnStateChanged_State, OnStateChanged);
		Messenger.RemoveListener(MessengerEvents.MapRefreshMapCommand, RefreshMap);
		Messenger.RemoveListener(MessengerEvents.MapRefresh, Refresh);
		Messenger.RemoveListener(MessengerEvents.MapIsAllRegionsLoadedRequest, IsAllRegionsLoadedRequest);
		Messenger.RemoveListener(MessengerEvents.MapEnableMap, EnableMap);
		Messenger.RemoveListener(MessengerEvents.MapDisableMap, DisableMap);
		Messenger.RemoveListener(MessengerEvents.MapShowOpeningDialogs, ShowOpeningDialogs);
		Messenger.RemoveListener(MessengerEvents.MapSceduleShowOpeningDialogs, SceduleShowOpeningDialogs);
	}

	/// <summary>
	/// Camera moves drive UpdateRegionsVisibility only while this component is enabled. The music
	/// coroutine runs on CharmKing, so it keeps going if this object is disabled.
	/// </summary>
	void OnEnable()
	{
		MonoSingleton<QM>.Instance.Init();
		QM.OnRefreshed += RefreshMap;
		Messenger.AddListener(MessengerEvents.MapCamera.OnCameraPostMove, UpdateRegionsVisibility);
		MonoSingleton<CharmKing>.Instance.StartCoroutine(PlayMusicRoutine());
	}

	void OnDisable()
	{
		// While the application quits, the unsubscriptions below are skipped.
		if(CharmKing.IsApplicationQuiting)
			return;

		QM.OnRefreshed -= RefreshMap;
		Messenger.RemoveListener(MessengerEvents.MapCamera.OnCameraPostMove, UpdateRegionsVisibility);
	}
		

	private void EnableMap()
	{
		if(_mapContent)
		{
			_mapContent.SetActive(true);
		}
	}

	private void DisableMap()
	{
		if(_mapContent)
		{
			_mapContent.SetActive(false);
		}
	}

	/// <summary>
	/// Replies through a bool broadcast, because Messenger listeners here return nothing.
	/// </summary>
	private void IsAllRegionsLoadedRequest()
	{
		Messenger.Broadcast<bool>(MessengerEvents.MapIsAllRegionsLoadedResponce_Bool, isAllRegionBackgroundsLoaded());
	}

	/// <summary>
	/// Runs for every reported state. IsCurrentState is set to false for any other state, and
	/// entering the map state again re-checks the pending dialogs.
	/// </summary>
	private void OnStateChanged(GameStateMachine.State state)
	{
		IsCurrentState = state == _mapState;

		if(IsCurrentState)
		{
			OnMapStateEntered();
		}
	}

	[HideInInspector]
	public bool inOpeningSequences;

	/// <summary>
	/// The flag is cleared before the show, so later entries do nothing until
	/// SceduleShowOpeningDialogs sets it again.
	/// </summary>
	private void OnMapStateEntered()
	{
		if(_pendingOpenDialogsShow)
		{
			_pendingOpenDialogsShow = false;
			ShowOpeningDialogs();
		}
	}

	private void ReguestMapStateChange()
	{
		Messenger.Broadcast(_mapState.Data.Message);
	}
		

	/// <summary>
	/// Skipped while the object is inactive or the region assistant is unassigned.
	/// </summary>
	public void Refresh()
	{
		if (gameObject.activeInHierarchy && _mapRegionAssistant)
		{
			RefreshMap();
			RefreshAvatars();
		}
	}

	/// <summary>
	/// Yields one frame first, then waits until a map exists, is active in the hierarchy and
	/// MainMapState no longer reports loading.
	/// </summary>
	public static IEnumerator WaitWhileLoadingMap()
	{
		yield return null;//Wait for messenger before loading map
		while (main == null || !main.gameObject.activeInHierarchy || MainMapState.isLoadingMap)
		{
			yield return null;
		}
	}

	/// <summary>
	/// A level of -1 means no target; other levels are clamped to the configured level count by
	/// GetLevelButton.
	/// </summary>
	private void CenterMapToLevel(int level)
	{
		if (level == -1)
			return;

		MapLevelButton mapLevelButton = GetLevelButton(level);

		if (mapLevelButton != null)
		{
			Messenger.Broadcast(MessengerEvents.MapCamera.SetCamera_Vector3, mapLevelButton.transform.position);
		}
		else
		{
			Log.Error(string.Format("CenterMapToLevel() GetLevelButton() is null for level: {0}", level));
		}
	}

	/// <summary>
	/// Asks for the map state first, then refreshes; the broadcast refresh and OnMapShown each call
	/// RefreshMap.
	/// </summary>
	private void ShowMap()
	{
		Messenger.Broadcast(MessengerEvents.MapOnMapStateRequest);
		Messenger.Broadcast(MessengerEvents.MapRefreshMapCommand);
		OnMapShown();
	}

	/// <summary>
	/// Disables the map content and camera before announcing that the main map is hidden, which
	/// also stops the opening-dialogs routine through the lifetime listener.
	/// </summary>
	private void HideMap()
	{
		if(_mapContent)
		{
			_mapContent.SetActive(false);
		}
		Messenger.Broadcast(MessengerEvents.MapCamera.DisableCamera);
		Messenger.Broadcast(MessengerEvents.MapOnMainMapHidden);
	}

	
	/// <summary>
	/// Always refreshes. It then signals the avatar surface point only when no progression-screen
	/// coroutine, opening dialogs, earlier refresh routine, loading screen or loading dialog is
	/// active and no return-from-background blocker applies. Otherwise it logs why.
	/// </summary>
	void OnMapShown()
	{
		RefreshMap();
		if(!_mapAvatarMovement.AnyMapProgressionScreenCoroutine()
			&& !IsShowOpeningDialogsRoutine()
			&& _mapRerfeshRoutine == null
			&& !UIAssistant.main.IsLoadingScreenOrAnimating
			&& !UIAssistant.main.IsDialogPanelOnTheScreen("LoadingMap")
			&& !UIAssistant.main.IsDialogPanelOnTheScreen("LoadingTales")
			&& !UIAssistant.main.IsDialogPanelOnTheScreen("LoadingMap"))
		{
			bool isSafeToCheckTheseConditions = !IsNeedToBreakReturnFromBackgroundSequence();

			if (isSafeToCheckTheseConditions)
			{
				_mapRerfeshRoutine = DoRefreshMap();
				StartCoroutine(_mapRerfeshRoutine);
				CustomLog("Started _mapRerfeshRoutine");
			}
			else
			{
				CustomLog("Can't start _mapRerfeshRoutine");
				IsNeedToBreakReturnFromBackgroundSequenceDebug();
			}
		}
		else
		{
			CustomLog("_mapRerfeshRoutine != null");
		}
	}
	
	
	/// <summary>
	/// Clears the field once the avatar signal completes, so the next OnMapShown can start another.
	/// </summary>
	private IEnumerator DoRefreshMap()
	{
		yield return StartCoroutine(_mapAvatarMovement.SignalMapSufracePointAndWait());
		_mapRerfeshRoutine = null;
	}
	
	/// <summary>
	/// Event chests are updated before the UI and regions refresh, so the regions read the current
	/// event state.
	/// </summary>
	void RefreshMap()
	{
		CustomLog("RefreshMap");

		UpdateMapForEvent();
		if (MapUI.main)
		{ 
			MapUI.main.Refresh();
		}

		for(int i = 0; i < _regions.Length; ++i)
		{
			_regions[i].Refresh();
		}
	}

	void RefreshAvatars()
	{
		if (gameObject.activeInHierarchy)
		{
			_mapAvatarMovement.Refresh();
		}
	}

	/// <summary>
	/// Calls UpdateChestsOnTheMap only when an active level-up challenge event exists.
	/// </summary>
	public void UpdateMapForEvent()
	{
		if(_currentLUCEvent == null || _currentLUCEvent.HasExpired)
			_currentLUCEvent = MonoService<LimitedTimeEventAssistant>.Instance.GetFirstActiveEvent(LimitedTimeEventAssistant.EventType.LevelUpChallenge) as LevelUpChallengeEvent;

		if(_currentLUCEvent != null)
			_currentLUCEvent.UpdateChestsOnTheMap();
	}

	/// <summary>
	/// Uses only horizontal extents. For example, with the camera at x 20 and a screen 16 world
	/// units wide, the view spans 12 to 28. A region from 25 to 40 overlaps it (28 &gt; 25 and 12
	/// &lt; 40), so it is shown. No blocking wait starts, because 28 is not greater than 25 + 6.
	/// </summary>
	void UpdateRegionsVisibility()
	{
		if(MapCamera == null)
		{
			Debug.LogError("Can't update regions visibility, map camera is null");
			return;
		}

		var screenSizeInWorld = Com.LuisPedroFonseca.ProCamera2D.ProCamera2D.Instance.ScreenSizeInWorldCoordinates;
		float halfScreenWorldWidth = (screenSizeInWorld.x) / 2;

		float camPos = MapCamera.transform.localPosition.x;
		float cameraLeft = camPos - halfScreenWorldWidth;
		float cameraRight = camPos + halfScreenWorldWidth;

		for(int i = 0; i < _regions.Length; i++)
		{
			MapRegion region = _regions[i];

			if(cameraRight > region.leftLimit && cameraLeft < region.rightLimit)
			{
				// The blocking wait needs the map state, an overlap at least 6 units inside both
				// region limits, no sprite yet, no recorded failure and no wait already running.
				if (IsCurrentState && cameraRight > (region.leftLimit + 6) && cameraLeft < (region.rightLimit - 6) && region.backgroundSpriteRenderer.sprite == null && !failedRegionBackgrounds.Contains(region) && waitBackgroundLoad == null)
				{
					waitBackgroundLoad = MonoSingleton<CharmKing>.Instance.StartCoroutine(WaitUntilRegionBackgroundLoaded(region));
				}
				// Activation happens only on the change from inactive to active, so each showing
				// starts one background load.
				if(!region.gameObject.activeSelf)
				{
					ShowRegion(region);
				}
			}
			else
			{
				// Deactivates the region and drops its sprite only if it was active.
				if(region.gameObject.activeSelf)
				{
					HideRegion(region);
				}
			}
		}
	}

	/// <summary>
	/// The load runs on CharmKing, so it still completes if this map is disabled meanwhile.
	/// </summary>
	void ShowRegion(MapRegion mapRegion)
	{
		mapRegion.gameObject.SetActive(true);
		MonoSingleton<CharmKing>.Instance.StartCoroutine(LoadRegionBackground(mapRegion));
	}

	/// <summary>
	/// Removing the region from the failed set before unloading lets its next ShowRegion retry the
	/// bundle.
	/// </summary>
	void HideRegion(MapRegion mapRegion)
	{
		mapRegion.gameObject.SetActive(false);
		failedRegionBackgrounds.Remove(mapRegion);
		UnloadRegionBackground(mapRegion);
	}

	/// <summary>
	/// Panning stays disabled and the OIP stays shown until the region's sprite is assigned or its
	/// art fails to load. Both are restored only after that.
	/// </summary>
	IEnumerator WaitUntilRegionBackgroundLoaded(MapRegion region)
	{
		// Each broadcast here is undone by its counterpart after the loop: DisablePan by
		// EnablePan, ResumeCinematics by PauseCinematics, ShowOIPCommand by HideOIPCommand.
		Messenger.Broadcast(MessengerEvents.MapCamera.DisablePan);
		Messenger.Broadcast(MessengerEvents.MapCamera.ResumeCinematics);
		Messenger.Broadcast(MessengerEvents.OIP.ShowOIPCommand);
		while (region.backgroundSpriteRenderer.sprite == null && !failedRegionBackgrounds.Contains(region))
		{
			yield return null;
		}
		Messenger.Broadcast(MessengerEvents.OIP.HideOIPCommand);
		// Cleared before panning is re-enabled, so a camera move after that can start a new wait.
		waitBackgroundLoad = null;
		Messenger.Broadcast(MessengerEvents.MapCamera.EnablePan);
		Messenger.Broadcast(MessengerEvents.MapCamera.PauseCinematics);
	}

	/// <summary>
	/// Tries Resources first at the highest priority. If that gives no sprite, it loads the
	/// bundle's jpg as a TextAsset and turns it into a texture and sprite. The sprite pivot is
	/// top-left (0, 1) at 100 pixels per unit.
	/// </summary>
	IEnumerator LoadRegionBackground(MapRegion region)
	{
		var path = "HD/" + backgroundResourcesPath + "w" + region.id;

		ResourceRequest resourceRequest = Resources.LoadAsync<Sprite>(path);
		resourceRequest.priority = int.MaxValue;
		while (!resourceRequest.isDone)
		{
			yield return null;
		}

		// Assigns even a null result; the check below then decides whether the bundle is needed.
		region.backgroundSpriteRenderer.sprite = resourceRequest.asset as Sprite;

		if(!region.backgroundSpriteRenderer.sprite)
		{
			var fileName = "w" + region.id + ".jpg";

			ContentAssistant.main.LoadResourceAsync<TextAsset>(MapRegionAssetBundle, fileName, (asset) =>
				{
					// A bundle without the art, or one that failed (after its error callback), hands back no
					// asset.
					if (asset == null)
					{
						failedRegionBackgrounds.Add(region);
						return;
					}

					var texture = ContentAssistant.CreateTextureFromTextAsset(asset);
					texture.anisoLevel = 1;
					texture.filterMode = FilterMode.Bilinear;
					texture.mipMapBias = 0;
					texture.wrapMode = TextureWrapMode.Clamp;

					// The rect covers the whole texture, so the sprite keeps its full size.
					var sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0,1), 100f, 0, SpriteMeshType.Tight);
					region.backgroundSpriteRenderer.sprite = sprite;
				},() =>
				{
					// Only logs; a failed load is recorded in the success callback when it
					// receives a null asset.
					Log.Error("Unable to load region background art for region id: " + region.id);
				});
		}
	}

	/// <summary>
	/// The counter increases before the sprite check. For example, the sixth call makes it 6, which
	/// is greater than 5, so unused assets are unloaded and it returns to 0.
	/// </summary>
	void UnloadRegionBackground(MapRegion region)
	{
		regionUnloadCount++;

		if (region.backgroundSpriteRenderer.sprite == null)
			return;
		region.backgroundSpriteRenderer.sprite = null;

		if (regionUnloadCount > 5)
		{
			regionUnloadCount = 0;
			Resources.UnloadUnusedAssets();
		}
	}

	/// <summary>
	/// Inactive regions are ignored, so the result is true when no region is active or the region
	/// list is empty.
	/// </summary>
	public bool isAllRegionBackgroundsLoaded()
	{
		foreach(MapRegion region in _regions)
		{
			if (region.gameObject.activeInHierarchy && region.backgroundSpriteRenderer.sprite == null)
			{
				return false;
			}
		}

		return true;
	}

	/// <summary>
	/// Maps a button state to its prefab and instantiates it through ContentAssistant; a state with
	/// no case passes a null reference.
	/// </summary>
	public GameObject GetMapLevelButtonForType(MapLevelButton.State levelMapState)
	{
		AssetByGuidBundleReference prefabToInstantiate = null;

		switch(levelMapState)
		{
			case MapLevelButton.State.LOCKED:
				prefabToInstantiate = levelDotLockedPrefab;
				break;
			case MapLevelButton.State.ACTIVE:
				prefabToInstantiate = levelDotActivePrefab;
				break;
			case MapLevelButton.State.ACTIVE_STREAK:
				SunshineStreakEvent streaksEvent = MonoService<LimitedTimeEventAssistant>.Instance.GetFirstActiveEvent
					(LimitedTimeEventAssistant.EventType.SunshineStreak) as SunshineStreakEvent;
				// Streak 1 gives index 0, streak 0 clamps up to 0 and streak 5 clamps down to 2.
				// If the array is shorter than the index, the plain active prefab is used.
				int streakCount = streaksEvent.CurrentStreak - 1;
				streakCount = Mathf.Clamp(streakCount, 0, 2);

				if (streakCount >= 0 && streakCount < levelDotActiveStreakPrefab.Length)
				{
					prefabToInstantiate = levelDotActiveStreakPrefab[streakCount];
				}
				else
				{
					prefabToInstantiate = levelDotActivePrefab;
				}
				break;
			case MapLevelButton.State.UNLOCKED:
				prefabToInstantiate = levelDotUnlockedPrefab;
				break;
			case MapLevelButton.State.UNLOCKED_GOLD:
				prefabToInstantiate = levelDotUnlockedGoldPrefab;
				break;
			case MapLevelButton.State.CHALLENGE:
				prefabToInstantiate = levelDotChallengePrefab;
				break;
			case MapLevelButton.State.CHEST_BRONZE:
				prefabToInstantiate = levelDotChestBronzePrefab;
				break;
			case MapLevelButton.State.CHEST_SILVER:
				prefabToInstantiate = levelDotChestSilverPrefab;
				break;
			case MapLevelButton.State.CHEST_GOLD:
				prefabToInstantiate = levelDotChestGoldPrefab;
				break;
			default:
				break;
		}

		return ContentAssistant.main.LoadAndInstantiateResource(prefabToInstantiate);
	}

	/// <summary>
	/// Clamps to the configured level count, so a level past the end resolves to the last level's
	/// button.
	/// </summary>
	public MapLevelButton GetLevelButton(int level)
	{
		level = Mathf.Min(level, MonoService<MapConfig>.Instance.LevelsCount());
		MapRegion currentRegion = GetRegionFromLevel( level );
		return currentRegion ? currentRegion.GetLevelButton( level ) : null;
	}

	/// <summary>
	/// Same lookup without the clamp on the level count.
	/// </summary>
	public MapLevelButton GetLevelButtonUnsafe(int level)
	{
		MapRegion currentRegion = GetRegionFromLevel( level );
		return currentRegion ? currentRegion.GetLevelButton( level ) : null;
	}

	/// <summary>
	/// Zero-based lookup. An empty list gives null, a negative id gives the first region and an id
	/// past the end gives the last, each with an error logged.
	/// </summary>
	public MapRegion GetRegionFromId(int regionId)
	{
		if(_regions.Any() == false)
		{
			Log.Error("Regions array is empty. Can't get region with id: " + regionId);
			return null;
		}
		if(regionId < 0)
		{
			Log.Error("Bad region index! GetRegionFromId(regionId="+regionId+")  regions[]length =" + _regions.Length);
			return _regions[0];
		}

		if(_regions.Length <= regionId)
		{
			Log.Error(string.Format("There are no region with Id: {0} _region array has length: {1}. Fallback to last region that less than requested level", regionId, _regions.Length));
		
			// fallback to the last region
			return _regions[_regions.Length - 1];
		}
		Log.Message("GetRegionFromId: Regions.Lenght: " + _regions.Length + " regionId: " + regionId);
		return _regions[regionId];
	}

	/// <summary>
	/// Region numbers from MapConfig start at 1; for example, region number 3 is index 2.
	/// </summary>
	public MapRegion GetRegionFromLevel(int levelId)
	{
		int regionNumber = MonoService<MapConfig>.Instance.GetRegionNumberForLevel(levelId);
		int index = regionNumber - 1;

		return GetRegionFromId(index);
	}

	/// <summary>
	/// True only when the level equals the last level MapConfig reports for that level's region.
	/// </summary>
	public bool isLastLevelOfRegion(int level)
	{
		int regionNumber = MonoService<MapConfig>.Instance.GetRegionNumberForLevel(level);
		return MonoService<MapConfig>.Instance.LastRegionLevel(regionNumber) == level;
	}

	public void MoveToLevel(int levelId, float delay = 0f)
	{
		MonoSingleton<CharmKing>.Instance.StartCoroutine(MoveToLevelRoutine(levelId, delay));
	}
	/// <summary>
	/// Static flag set while a MoveToLevel or MoveToRegion routine runs, from its start until the
	/// camera arrives.
	/// </summary>
	public static bool cameraIsPanning = false;
	/// <summary>
	/// The delay is summed from Time.deltaTime each frame. After the camera reaches the level it
	/// waits one more frame, clears the flag and starts the level.
	/// </summary>
	private IEnumerator MoveToLevelRoutine(int levelId, float delay)
	{
		cameraIsPanning = true;
		if (delay > 0)
		{
			float time = 0f;
			while (time < delay)
			{
				time += Time.deltaTime;
				yield return null;
			}
		}

		yield return MonoSingleton<CharmKing>.Instance.StartCoroutine(_mapAvatarMovement.MoveCameraToLevel(levelId));

		yield return null;
		cameraIsPanning = false;

		Level.LoadAndStartMainMapLevel(levelId);
	}

	public void MoveToRegion(int regionId, float delay = 0f)
	{
		MonoSingleton<CharmKing>.Instance.StartCoroutine(MoveToRegionRoutine(regionId,delay));
	}

	/// <summary>
	/// After the optional delay the camera moves to the region centre, then the
	/// StarQuestGuideDialog is shown.
	/// </summary>
	private IEnumerator MoveToRegionRoutine(int regionId, float delay)
	{
		cameraIsPanning = true;
		if(delay > 0f)
		{
			yield return new WaitForSeconds(delay);
		}

		Vector3 pos = GetRegionFromId(regionId).centerPos;
		yield return MonoSingleton<CharmKing>.Instance.StartCoroutine(_mapAvatarMovement.MoveCameraToPosition(pos));

		cameraIsPanning = false;

		UIAssistant.main.ShowDialog("StarQuestGuideDialog");
	}

	/// <summary>
	/// If no AudioAssistant exists the routine ends at once. Otherwise it waits until
	/// MapAvatarMovement exists and is not animating, waits half a second more, and plays "Menu"
	/// unless the tales hub is open.
	/// </summary>
	private IEnumerator PlayMusicRoutine()
	{
		Log.Message("Map.cs PlayMusicRoutine()");

		while (AudioAssistant.main == null)
		{
			yield break;
		}

		AudioAssistant.main.AddAudioSFXgroup(AudioAssistant.AudioGroup.map, null);

		while (!MonoService<MapAvatarMovement>.HasInstance()
			|| (MonoService<MapAvatarMovement>.Instance.IsPlayAvatarMovement
				|| MonoService<MapAvatarMovement>.Instance.IsPlayAvatarStarIncrease))
		{
			yield return null;
		}

		yield return new WaitForSeconds(0.5f);

		if (TalesHubScreen.OnHubNow)
		{
			Log.Message("Map.cs skipping PlayMusic('Menu') as we are on TalesHub");
			yield break;
		}

		Log.Message("Map.cs PlayMusic('Menu')");
		AudioAssistant.main.PlayMusic("Menu", false, true);
		
		AudioAssistant.FadeMusicInOut(1.0f, 1.0f);
	}

	/// <summary>
	/// On focus gain it logs the blocker states, then either updates the announcement flag and
	/// shows the opening dialogs or stops a running opening routine.
	/// </summary>
	void OnApplicationFocus(bool hasFocus)
	{
		if (hasFocus)
		{
			IsNeedToBreakReturnFromBackgroundSequenceDebug();
			if (!IsNeedToBreakReturnFromBackgroundSequence())
			{
				OnApplicationReceiveFocus();
				ShowOpeningDialogs();
			}
			else
			{
				StopOpeningDialogRoutine();
			}
		}
		else
		{
			OnApplicationLoseFocus();
		}
	}

	/// <summary>
	/// Acts only after a recorded focus loss. For example, with a one-hour threshold, a pause of
	/// 1.5 hours while in the map state and outside ad flows re-enables announcements and restarts
	/// the timer; anything else leaves them off.
	/// </summary>
	void OnApplicationReceiveFocus()
	{
		if(!_isLoseFocus)
			return;

		_isLoseFocus = false;

		_isShowEventAnnouncements = false;

		if(IsCurrentState && !SharedCore.AdService.watchingAdNow && !SharedCore.AdService.inRVflow)
		{
			if((System.DateTime.Now - _lastPauseTime).TotalHours >= HoursToTriggerShowAnnouncementPopup)
			{
				_lastPauseTime = System.DateTime.Now;
				_isShowEventAnnouncements = true;
			}
		}
	}

	void OnApplicationLoseFocus()
	{
		_isLoseFocus = true;
		_lastPauseTime = System.DateTime.Now;
	}

	#endregion

	#region OpeningDialogs

	/// <summary>
	/// A pending show counts as running, which keeps OnMapShown from starting its refresh before
	/// the dialogs.
	/// </summary>
	public bool IsShowOpeningDialogsRoutine()
	{
		return _showOpeningDialogsRoutine != null || _pendingOpenDialogsShow;
	}

	private void SceduleShowOpeningDialogs()
	{
		_pendingOpenDialogsShow = true;
	}

	/// <summary>
	/// Only one routine runs at a time. A call during an ad is dropped without setting the pending
	/// flag.
	/// </summary>
	public void ShowOpeningDialogs()
	{
		if(_showOpeningDialogsRoutine != null)
			return;

		if(AdService.watchingAdNow || AdService.inRVflow)
			return;
		
		_showOpeningDialogsRoutine = DoShowOpeningDialogsRoutine();
		MonoSingleton<CharmKing>.Instance.StartCoroutine(_showOpeningDialogsRoutine);
	}

	/// <summary>
	/// Unlike StopOpeningDialogRoutine, this also discards the queued sequences.
	/// </summary>
	public void StopOpeningDialogsRoutine()
	{
		_queuedOpeningSequences.Clear();
		StopOpeningDialogRoutine();
	}

	private void StopOpeningDialogRoutine()
	{
		// The flags are reset only when a routine was running.
		if(_showOpeningDialogsRoutine != null)
		{
			MonoSingleton<CharmKing>.Instance.StopCoroutine(_showOpeningDialogsRoutine);
			_showOpeningDialogsRoutine = null;
			_interruptRequestedOpeningSequences = false;
			inOpeningSequences = false;
		}
	}

	/// <summary>
	/// Lower priorities run earlier. Equal priorities run in the order they were registered,
	/// because LINQ's OrderBy is stable.
	/// </summary>
	public void RegisterOpeningSequenceRequest(IEnumerator coroutineToAdd, int priority = 100)
	{
		_queuedOpeningSequences.Add(new KeyValuePair<int, IEnumerator>(priority, coroutineToAdd));
	}

	public void InterruptRequestedOpeningSequences()
	{
		_interruptRequestedOpeningSequences = true;
	}

	/// <summary>
	/// Builds one line with each blocker's state and logs it green when
	/// IsNeedToBreakReturnFromBackgroundSequence is true, yellow otherwise.
	/// </summary>
	public void IsNeedToBreakReturnFromBackgroundSequenceDebug()
	{
		var debug = "  MapAvatarMovement.IsPlayAvatarMovement " + 
		            (!MonoService<MapAvatarMovement>.HasInstance() ? "null" : MonoService<MapAvatarMovement>.Instance.IsPlayAvatarMovement.ToString()) +
		            " MapAvatarMovement.IsPlayAvatarStarIncrease " + 
		            (!MonoService<MapAvatarMovement>.HasInstance() ? "null" : MonoService<MapAvatarMovement>.Instance.IsPlayAvatarStarIncrease.ToString()) +
		            "  Level.CurrentProgressionType != ProgressionType.MainMap" + 
		            (Level.CurrentProgressionType != Map.MapProgressionType).ToString() +
		            " CharmKing.Instance && CharmKing.Instance.inTutorial() " + 
		            (CharmKing.Instance && CharmKing.Instance.inTutorial()).ToString() +
		            " CharmKing.main.isLoading() " + 
		            CharmKing.main.isLoading().ToString() +
		            " UIAssistant.Instance == null || UIAssistant.Instance.isThereAnyPopup() " + 
		            (UIAssistant.Instance == null || UIAssistant.Instance.isThereAnyPopup()).ToString() +
		            " UIAssistant.Instance.CurrentDialog == null " + 
		            (UIAssistant.Instance.CurrentDialog == null).ToString() +
		            " RectTransformFlyInComponent.ActiveTweens > 0" +
		            (RectTransformFlyInComponent.ActiveTweens > 0).ToString();

		if (IsNeedToBreakReturnFromBackgroundSequence())
		{
			Debug.LogFormat("<color=green>" + debug + "</color>", new object[0]);
		}
		else
		{
			Debug.LogFormat("<color=yellow>" + debug + "</color>", new object[0]);
		}
	}

	/// <summary>
	/// True if any blocker applies: avatar movement or star animation, a progression type other
	/// than the main map, a tutorial, loading, no UI assistant, any popup or dialog, active fly-in
	/// tweens, or Map.main not in the map state.
	/// </summary>
	public bool IsNeedToBreakReturnFromBackgroundSequence()
	{
		return
			(MonoService<MapAvatarMovement>.HasInstance()
				&& (MonoService<MapAvatarMovement>.Instance.IsPlayAvatarMovement
					|| MonoService<MapAvatarMovement>.Instance.IsPlayAvatarStarIncrease))
			|| Level.CurrentProgressionType != Map.MapProgressionType
			|| (CharmKing.Instance && CharmKing.Instance.inTutorial()) 
			|| CharmKing.main.isLoading()
			|| UIAssistant.Instance == null 
			|| UIAssistant.Instance.isThereAnyPopup()
			|| UIAssistant.main.CurrentDialog != null 
			|| RectTransformFlyInComponent.ActiveTweens > 0
			|| !main.IsCurrentState;
	}
	
	/// <summary>
	/// Runs its steps in a fixed order. It waits for the API, the game, the events and session
	/// tracking, then checks the blockers. It then shows the tale announcement, the first queue,
	/// tournament recaps, the incentive offer, send lives, event announcements and the quest
	/// dialog, and finally the last queue. Each shown dialog is waited out before the next step.
	/// </summary>
	private IEnumerator DoShowOpeningDialogsRoutine()
	{
		Log.Message("START: Starting ShowOpeningDialogsRoutine");
		inOpeningSequences = true;

		_interruptRequestedOpeningSequences = false;
		// Polls every frame until all of these report ready.
		while(!ApiManager.IsInit || 
		      ApiManager.IsShowingAppUpdate || 
		      !CharmKing.IsGameReady ||
		      !LimitedTimeEventAssistant.IsEventsParsed || 
		      !SessionsDaysPlanningTracking.IsInitialized)
		{
			yield return null;
		}

		LimitedTimeEventAssistant.UpdateParsingOfLocalEvents(); //> Make sure our events are up-to-date

		Log.Message("START: Continuing ShowOpeningDialogsRoutine after waiting for ApiManager.IsInit");
		if (IsNeedToBreakReturnFromBackgroundSequence())
		{
			Log.Message("START: Canceling ShowOpeningDialogsRoutine due to IsNeedToBreakReturnFromBackgroundSequence");
			inOpeningSequences = false;
			StopOpeningDialogRoutine();
			yield break;
		}

		// Passed by reference so the tale announcement can report a jump to the hub, which ends
		// the routine early.
		var goToHubCallback = new ReferenceValue<bool>(false);

		if (MonoService<TalesManager>.Instance != null 
			&& !MonoService<TalesManager>.Instance.IsMapTutorialActive())
		{
			yield return MonoSingleton<CharmKing>.Instance.StartCoroutine(MonoService<TalesManager>.Instance.ShowNewTaleAnnouncement(goToHubCallback));
		}

		if (goToHubCallback.Value)
		{
			Log.Message("START: ShowOpeningDialogsRoutine cancelled, ShowNewTaleAnnoreacttouncement go to hub");
			StopOpeningDialogRoutine();
			yield break;
		}
		
		Log.Message("START: Continuing ShowOpeningDialogsRoutine start step DoQueuedOpeningSequences");
		Messenger.Broadcast(InitializingFirstOpeningDialogsMessage, this);
		
		yield return DoQueuedOpeningSequences();
		
		#region TournamentMapSequence

		Log.Message("START: Continuing ShowOpeningDialogsRoutine start step SchedulePastDueRecapPopups");
		yield return TournamentBaseEvent.SchedulePastDueRecapPopups();

		#endregion

		#region Incentive

		// The flag is cleared before the dialog opens, so it is offered once per flag set.
		if (MonoSingleton<SessionsDaysPlanningTracking>.Instance.showIncentiveOfferDialogue)
		{
			Log.Message("START: Continuing ShowOpeningDialogsRoutine start step LapsedSpenderDialog");
			MonoSingleton<SessionsDaysPlanningTracking>.Instance.showIncentiveOfferDialogue = false;
			UIAssistant.main.ShowDialog("LapsedSpenderDialog");
			yield return MonoSingleton<CharmKing>.Instance.StartCoroutine(WaitOpeningDialogClose());
		}
		#endregion

		#region Send Lives Dialog

		Log.Message("START: Continuing ShowOpeningDialogsRoutine start step !FacebookAssistant.Instance.Initialized");
		// Polls every frame until Facebook reports itself initialized.
		while(!MonoService<FacebookAssistant>.Instance.Initialized)
			yield return null;

		Debug.LogWarning("FACEBOOK: IsLoggedIn(" + MonoService<FacebookAssistant>.Instance.IsInitializedAndLoggedIn() +
		                 ") ShowSendLives(" + MonoSingleton<SessionsDaysPlanningTracking>.Instance.showSendLivesDialogue +
		                 ") AllFriendsCount(" + (MonoService<FacebookAssistant>.Instance.GetAllFriends().Count > 0) +
		                 ") HasAnyFriends(" + FacebookAssistant.HasAnyFriends()+")");

		// The flag is cleared whenever the user is logged in, even when there are no friends and
		// no dialog appears.
		if (MonoService<FacebookAssistant>.Instance.IsInitializedAndLoggedIn() && MonoSingleton<SessionsDaysPlanningTracking>.Instance.showSendLivesDialogue)
		{
			Log.Message("SessionsDaysPlanningTracking.Instance.showSendLivesDialogue set to false in opening dialogs routine.");
			MonoSingleton<SessionsDaysPlanningTracking>.Instance.showSendLivesDialogue = false;
			if (FacebookAssistant.HasAnyFriends() && MonoService<FacebookAssistant>.Instance.GetAllFriends().Count > 0)
			{
				Log.Message("START: Continuing ShowOpeningDialogsRoutine start step SendLivesDialog");
				CharmKingRequestWrapper.RequestSource = FacebookRequestEventMonitor.FacebookRequestSource.SendLivesLoginDialog;
				UIAssistant.main.ShowDialog("SendLivesDialog", (int) SendLivesDialogSourceType.OnLogin);
				yield return MonoSingleton<CharmKing>.Instance.StartCoroutine(WaitOpeningDialogClose());
			}
		}
		#endregion

		#region Announcements
		Log.Message("START: Continuing ShowOpeningDialogsRoutine start step ScheduleAndShowEventAnnouncements");
		// Announcements also require the current level to be above 1.
		if (_isShowEventAnnouncements && MonoSingleton<ApiManager>.Instance.CurrentLevel > 1)
		{
			Log.Message("START: inside ShowOpeningDialogsRoutine: ScheduleAndShowEventAnnouncements");
			yield return MonoSingleton<CharmKing>.Instance.StartCoroutine(UIAssistant.Instance.ScheduleAndShowEventAnnouncements());
		}
		#endregion

		// Quest
		if (MonoSingleton<QM>.Instance.showDialogueSendLivesCompleted)
		{
			// The quest dialog depends only on QM's flag, which this routine does not reset.
			Log.Message("START: Continuing ShowOpeningDialogsRoutine start step QuestDialog");
			UIAssistant.main.ShowDialog("QuestDialog");
			yield return MonoSingleton<CharmKing>.Instance.StartCoroutine(WaitOpeningDialogClose());
		}

		Log.Message("START: Continuing ShowOpeningDialogsRoutine start step DoQueuedOpeningSequences");
		Messenger.Broadcast(InitializingLastOpeningDialogsMessage, this);
		
		yield return DoQueuedOpeningSequences();
		
		// The routine ends by clearing its own handle, so ShowOpeningDialogs can start it again.
		inOpeningSequences = false;
		StopOpeningDialogRoutine();
	}

	/// <summary>
	/// True while anything is queued, a run is in progress or an interrupt is still unconsumed.
	/// </summary>
	public bool OnOpeningSequence()
	{
		if(_queuedOpeningSequences.Any()
		   || inOpeningSequences
		   || _interruptRequestedOpeningSequences)
		{
			return true;
		}

		return false;
	}

	/// <summary>
	/// Each pass takes the lowest key. A queue of (100, A), (50, B), (100, C) runs B, A, C. Entries
	/// added during a run are picked up in later passes. The interrupt is checked only between
	/// sequences and cleared at the end.
	/// </summary>
	IEnumerator DoQueuedOpeningSequences()
	{
		while(_queuedOpeningSequences.Any() && !_interruptRequestedOpeningSequences)
		{
			var sequence = _queuedOpeningSequences.OrderBy(seq => seq.Key).First();
			_queuedOpeningSequences.Remove(sequence);
			yield return StartCoroutine(sequence.Value);
		}
		
		_interruptRequestedOpeningSequences = false;
	}
	
	/// <summary>
	/// One cached instruction reused by every wait to avoid allocating each poll.
	/// </summary>
	private static WaitForSeconds _quaterOfSecond = new WaitForSeconds(0.25f);
	/// <summary>
	/// Polls every quarter second while a sign-in is in progress or a dialog is open, then every
	/// frame until UI animations reach zero.
	/// </summary>
	public static IEnumerator WaitOpeningDialogClose()
	{
		while (MonoSingleton<FBBridge>.Instance.TryingToSignIn || UIAssistant.main.CurrentDialog != null)
		{
			yield return _quaterOfSecond;
		}

		while (UIAssistant.animationCount > 0)
		{
			yield return null;
		}
	}
	
	#endregion

	/// <summary>
	/// Logs the message in pink through Unity's rich-text colour tags.
	/// </summary>
	private void CustomLog(string message)
	{
		Debug.LogFormat("<color=pink>" + message + "</color>", new object[0]);
	}
}
