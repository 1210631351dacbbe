/*
 * Keeps a list of instances of one prefab, reusing an inactive one on Retrieve and instantiating
 * more when all are active. The prefab is either assigned or loaded through ContentAssistant from
 * AssetReference; AsyncPrefabLoad reports through a completion or cancel callback, after which
 * Initialize fills the list at once or MultiFrameInitialize fills it in a coroutine under a
 * per-frame time budget. _initialize holds that coroutine, and CancelInitialize stops it and fires
 * the stored cancel callback, so a new fill or a teardown first cancels a running one. ActiveCount
 * feeds a high-water mark that the inspector buttons use to resize startSize.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using SharedCore;
using Sirenix.OdinInspector;
using UnityEngine;
using Debug = UnityEngine.Debug;


/// <summary>
/// Object which constructs other objects intelligently.  Based off an initial prefab.
/// </summary>
public class ObjectPool : MonoBehaviour
{
	// -------------------------------------------
	// Constants
	// -------------------------------------------
	public static float MaxInstantiateTimePerFrame = 0.01f;

	/// <summary>
	/// Max game time for an instance creation in milliseconds,
	/// if not useing start sizes it consumes up to and up to and point after that.
	/// </summary>
	public static long MaxInstantiateTimePerFrameMilliseconds
	{
		// 0.01 seconds times 1000 gives a 10 ms budget; the cast drops any fraction of a
		// millisecond.
		get { return (long) (ObjectPool.MaxInstantiateTimePerFrame*1000.0f); }
	}

	public AssetByGuidBundleReference AssetReference;

	public GameObject prefab;

	public string[] Categories = new string[0];
	public bool     InitializeOnLoad = true;

	public int startSize = 1;
	public int warnSize  = 100;

	private int _highWaterMark = 1;

	/// <summary>
	/// Divides each incremental resize step and grows by one per incremental call, with the divisor
	/// capped at MaxSizeImpact; the non-incremental resizes reset it to 1.
	/// </summary>
	[SerializeField] private float _totalSizeImpact = 1;

	/// <summary>
	/// Set even when the load returns null, so TearDown only drops prefabs this pool loaded and
	/// keeps assigned ones.
	/// </summary>
	protected              bool                       wasPrefabLoaded;

	/// <summary>
	/// issue in try time loading/initialization of object required this list to exist when the object is inactive
	/// </summary>
	[NonSerialized] private List<PooledObject> _instances;
							  /// <summary>
							  /// Lets PrepareToSave tell an assigned prefab from one loaded at run
							  /// time.
							  /// </summary>
							  private bool               hadPrefabOnAwake;
    /// <summary>
    /// Local transform of the first instance created into an empty list, read before that instance
    /// is initialized.
    /// </summary>
    [NonSerialized] public Vector3 LocalPosition;
    [NonSerialized] public Quaternion LocalRotation;
    [NonSerialized] public Vector3 LocalScale;

    private int _activeCount;

	protected Coroutine _initialize;

	/// <summary>
	/// Set at the end of the coroutine so MultiFrameInitialize can see whether the fill already
	/// completed inside StartCoroutine.
	/// </summary>
	private bool _multiFrameFillFinished;

	private const float MaxSizeImpact = 10;

	protected Action<ObjectPool> onCancelAction;

	private GameObject parkedPrefabForSave;

	public ObjectPool()
	{
		LoadPercent = 0;
	}

	/// <summary>
	/// Unlike InstanceCount, this reads the list directly, so the list must exist.
	/// </summary>
	public int Size
	{
		get { return _instances.Count; }
	}

	public int InstanceCount
	{
		get { return _instances == null ? 0 : _instances.Count; }
	}

	public float LoadPercent { get; private set; }

	public int LoadedCount
	{
		// Estimate from the fraction, e.g. startSize 20 at LoadPercent 0.5 gives 10.
		get { return (int) (startSize*LoadPercent); }
	}

	public bool Initialized()
	{
		// A partly finished multi-frame fill does not count as initialized.
		return _instances != null && _instances.Count >= startSize;
	}

    public int ActiveCount {
		get {
			return _activeCount;
		}
		set {
			_activeCount = value;
			// The mark only rises and starts at 1, so StartSizeToHighWater never sets startSize
			// below 1.
			_highWaterMark = Mathf.Max(_activeCount, _highWaterMark);
		}
	}

	/// <summary>
	/// Unity callback
	/// </summary>
	private void Awake()
	{
		hadPrefabOnAwake = prefab != null;
	}

	private void CacheTransform(Transform target)
	{
		LocalPosition = target.localPosition;
		LocalRotation = target.localRotation;
		LocalScale = target.localScale;
	}

	protected virtual bool InitializePrefabIfNeededSync()
	{
        if (prefab == null) {
            wasPrefabLoaded = true;
            prefab = ContentAssistant.main.LoadResource<GameObject>(AssetReference);
			
            if (prefab == null) {
                Debug.LogError("Failed to load: " + name);
			}
            // True only when a prefab was loaded in this call; an existing prefab returns false.
            return prefab != null;
        }
		
		return false;
	}

	protected virtual void InitializePrefabIfNeededAsync(Action<ObjectPool> onCompleteAction, Action<ObjectPool> aOnCancelAction, bool immediate = false)
	{
		if (prefab == null) {
			if (!immediate) {
				ContentAssistant.main.LoadResourceAsync<GameObject>(AssetReference, (asset) => {
					ReactToLoadRequestComplete(asset, onCompleteAction);
				});
			}
			else {
                ContentAssistant.main.LoadResource<GameObject>(AssetReference);
                onCompleteAction(this);
			}
		}
	}

	private PooledObject InstantiateNewPooledObject()
	{
		var      go     = GameObject.Instantiate(prefab, Vector3.zero, Quaternion.identity);
		PooledObject pObj = go.GetOrAddComponent<PooledObject>();
		// Only the first instance in an empty list supplies the cached local transform.
		if (_instances.Count == 0) {
			CacheTransform(pObj.transform);
		}
		pObj.Initialize(this);
		return pObj;
	}

	public void Initialize()
	{
		// Stops any running multi-frame fill and fires its cancel callback, so the two fills never
		// add to the list at once.
		CancelInitialize();
		// An existing but empty list is replaced to get startSize capacity; a partly filled list
		// is kept and topped up.
		if (_instances == null || _instances.Count == 0) {
			_instances = new List<PooledObject>(startSize);
		}

		InitializePrefabIfNeededSync();
		for (int i = _instances.Count; i < startSize; i++) {
			_instances.Add(InstantiateNewPooledObject());
		}
		LoadPercent = 1.0f;
	}

	public bool InInitializeCall()
	{
		return _initialize != null;
	}

	public virtual void AsyncPrefabLoad(Action<ObjectPool> onCompleteAction, Action<ObjectPool> aOnCancelAction, bool immediate=false)
	{
		CancelInitialize();
		onCancelAction = aOnCancelAction;
		if (prefab == null) {
			InitializePrefabIfNeededAsync(onCompleteAction, aOnCancelAction, immediate);
		}
		else {
			onCompleteAction(this);
		}
	}

	protected void CancelInitialize()
	{
		if (_initialize != null) {
			StopCoroutine(_initialize);
			CallOnCancel();
		}
		else {
			onCancelAction = null;
		}
	}

	protected void CallOnCancel()
	{
		Action<ObjectPool> temp = onCancelAction;
		onCancelAction = null;
		if (temp != null) {
			temp.Invoke(this);
		}
	}

	protected virtual void ReactToLoadRequestComplete(GameObject result, Action<ObjectPool> onCompleteAction)
	{
		wasPrefabLoaded = true;
		prefab = result;
		_initialize = null;
		if (prefab == null) {
			Debug.LogError("Failed to load: " + name);
			CallOnCancel();
		}
		else {
			onCancelAction = null;
			onCompleteAction(this);
		}
	}

	public void MultiFrameInitialize(Func<bool> pausePredicate = null)
	{
		if (_initialize == null) {
			if (_instances == null || _instances.Count < startSize) {
				_multiFrameFillFinished = false;
				// StartCoroutine runs the body up to its first yield before returning, so a fill
				// that never yields has already finished and must not be stored in _initialize.
				Coroutine routine = StartCoroutine(MultiFrameInitializeCoroutine(pausePredicate));
				if (!_multiFrameFillFinished) {
					_initialize = routine;
				}
			}
		}
	}

	private IEnumerator MultiFrameInitializeCoroutine(Func<bool> pausePredicate = null)
	{
		if (_initialize != null) {
			yield break;
		}

		if (_instances == null || _instances.Count == 0) {
			_instances = new List<PooledObject>(startSize);
		}

		var stopwatch = new Stopwatch();
		var maxInstantiateTimePerFrameMilliseconds = MaxInstantiateTimePerFrameMilliseconds;
		// After a fresh prefab load one frame is yielded, so the load and the first instantiations
		// do not share a frame.
		if (InitializePrefabIfNeededSync()) {
			yield return null;
		}

		stopwatch.Start();

		for (int i = _instances.Count; i < startSize; i++) {
			// While the predicate returns true, the fill waits frame by frame without creating
			// anything.
			while (pausePredicate != null && pausePredicate()) {
				yield return null;
			}
			_instances.Add(InstantiateNewPooledObject());
			LoadPercent = (float) _instances.Count/(float) startSize;

			if (i > startSize) {
				continue;
			}
			// With the 10 ms budget, instances are created until at least 10 ms have passed, then
			// the frame yields and the stopwatch restarts from zero.
			if (stopwatch.ElapsedMilliseconds >= maxInstantiateTimePerFrameMilliseconds) {
				stopwatch.Reset();
				yield return null;
				stopwatch.Start();
			}
		}

		stopwatch.Stop();

		LoadPercent = 1.0f;
		_multiFrameFillFinished = true;
		// Clearing this lets InInitializeCall report false and keeps CancelInitialize from firing
		// a cancel callback afterwards.
		_initialize = null;
	}

	/// <summary>
	/// Adjusts the start size to match the instance count if the instance count is bigger.
	/// </summary>
	public void ExpandStartSize()
	{
		_totalSizeImpact = 1;
		startSize = Mathf.Max(startSize, Size);
	}

	[Button("Adjust Size [Expand]")]
	private void ExpandStartSizeInspector()
	{
		ExpandStartSize();
		StripAndSave();
	}

	public void ExpandStartSizeIncrementally()
	{
		_totalSizeImpact++;
		// With startSize 10 and Size 30, the first call raises the divisor to 2 and adds 10,
		// giving 20; the next uses 3 and adds 3, giving 23.
		startSize = startSize + Mathf.RoundToInt((Size - startSize)/Mathf.Min(_totalSizeImpact, MaxSizeImpact));
	}

	[Button("Adjust Size [Expand Incrementally]")]
	private void ExpandStartSizeIncrementallyInspector()
	{
		ExpandStartSizeIncrementally();
		StripAndSave();
	}

	/// <summary>
	/// Adjusts the start size to match the down to the high water mark of instance active as a group.
	/// </summary>
	public void StartSizeToHighWater()
	{
		_totalSizeImpact = 1;
		// This can shrink startSize as well as grow it.
		startSize = _highWaterMark;
	}

	[Button("Adjust Size [Set To Current High Water Mark]")]
	private void StartSizeToHighWaterInspector()
	{
		StartSizeToHighWater();
		StripAndSave();
	}

	public void StartSizeToHighWaterIncrementally()
	{
		_totalSizeImpact++;
		// With startSize 10, high water 4 and the divisor raised to 2, the step is -3, giving 7.
		startSize = startSize + Mathf.RoundToInt((_highWaterMark - startSize)/Mathf.Min(_totalSizeImpact, MaxSizeImpact));
	}

	[Button("Adjust Size [Adjust Towards High Water Mark]")]
	private void StartSizeToHighWaterIncrementallyInspector()
	{
		StartSizeToHighWaterIncrementally();
		StripAndSave();
	}

	private void StripAndSave()
	{
		// Does nothing unless the pool sits under an ObjectPoolManager.
		var poolManager = GetComponentInParent<ObjectPoolManager>();
		if (poolManager) {
			poolManager.StripAndSave(ObjectPoolManager.BoundAdjust.None);
		}
	}

	/// <summary>
	/// Detaches all instances from the pool, destroys the inactive ones
	/// and clears the list. Active instances are left alive.
	/// </summary>
	/// <returns>True if active instances. Useful for extension classes.</returns>
	private bool TearDownInstancesList()
	{
		if (_instances == null) {
			return false;
		}

		bool hasActiveInstances = false;
		for (int i = 0; i < _instances.Count; i++) {
			// Detached first so instances left alive no longer refer back to this pool.
			_instances[i].DisassociateParentPool();
			if (!_instances[i].Active) {
				// Deactivated at once because Destroy only takes effect later in the frame.
				_instances[i].gameObject.SetActive(false);
				GameObject.Destroy(_instances[i].gameObject);
			}
			else {
				hasActiveInstances = true;
			}
		}

		// A null list makes InstanceCount 0 and Initialized false, so a later Initialize rebuilds
		// it.
		_instances = null;
		return hasActiveInstances;
	}

	public void TearDown(bool unloadUnusedAssets = true)
	{
		CancelInitialize();

		LoadPercent = 0;

		TearDownInstancesList();

		if (wasPrefabLoaded) {
			prefab = null;
			if (unloadUnusedAssets) {
				Resources.UnloadUnusedAssets();
			}
		}
	}

	public void PrepareToSave()
	{
		if (!hadPrefabOnAwake) {
			// A prefab not assigned at Awake is parked so the saved pool holds no reference to it.
			parkedPrefabForSave = prefab;
			prefab = null;
		}
		for (int i = 0; i < _instances.Count; i++) {
			// Only instances still parented to the pool are moved to the scene root, keeping their
			// world transforms.
			if (_instances[i].transform.parent == transform) {
				_instances[i].transform.SetParent(null, true);
			}
		}
	}

	public void RestoreAfterSave()
	{
		if (!hadPrefabOnAwake) {
			prefab = parkedPrefabForSave;
		}
		for (int i = 0; i < _instances.Count; i++) {
			// Reattaches every instance with no parent, keeping its world transform.
			if (_instances[i].transform.parent == null) {
				_instances[i].transform.SetParent(transform, true);
			}
		}
	}

	public GameObject Retrieve()
	{
		// Runs on every call; once startSize instances exist it only cancels a pending fill, loads
		// a missing prefab and sets LoadPercent to 1.
		Initialize();
		PooledObject pooled = null;

		// grab a free instance
		int index = _instances.FindIndex(delegate(PooledObject item) { return !item.Active; });
		// The first inactive instance in list order is reused.
		if (index >= 0) {
			pooled = _instances[index];
		}
		else {
			// all instances are active, make a new one!
			pooled = InstantiateNewPooledObject();
			_instances.Add(pooled);
			// Warns on each growth past warnSize: with 100 it warns at the 101st instance and at
			// every one after.
			if (_instances.Count > warnSize) {
				Log.Warning("Object Pool exceeds warn size! [" + prefab.name + "] => (" + Size + " > " + warnSize + ")");
			}
		}

		pooled.Retrieve();
		return pooled.gameObject;
	}

	public void RemovePooledObject(PooledObject destroyedObject)
	{
		if (_instances != null) {
			// An instance not in the list, or a call after TearDown, changes nothing.
			_instances.Remove(destroyedObject);
		}
	}
}
