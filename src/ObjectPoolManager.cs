using System.Collections;
using System.Collections.Generic;
using System;
using SharedCore;
using System.Linq;
using UnityEngine;

[Prefab("ObjectPoolManager")]
public class ObjectPoolManager : MonoService<ObjectPoolManager>
{
	/// <summary>
	/// Passed to every multi-frame fill. While it returns true, pools create no instances.
	/// </summary>
	public static Func<bool> InitializationPausingPredicate;

	private Dictionary<string, ObjectPool> _pools = new Dictionary<string, ObjectPool>();
	public  ObservableValue<float>         LoadPercent = new ObservableValue<float>(0f, true);

	protected override void Awake()
	{
		Log.Message("AWAKE FROM THE DEEP!  "+ this.GetType() +"  "+this.name);
		base.Awake();
		
		Initialize();
	}
    
	/// <summary>
	/// Fills queued pools one at a time, in the order their prefabs finished loading. The counter
	/// drops here on dequeue, or in a pool's cancel callback.
	/// </summary>
	private IEnumerator LoadQueuedPools(Queue<ObjectPool> availableForLoad, ReferenceValue<int> poolsLeftToLoad, int totalInstancesToLoad, bool immediate = false)
	{
		int totalLoaded = 0;
		while (poolsLeftToLoad.Value > 0) {
			if (!immediate) {
                yield return null;
            }
            if (availableForLoad.Count > 0) {
				var activePool = availableForLoad.Dequeue();
				poolsLeftToLoad.Value--;

				if (totalInstancesToLoad > 0) {
					// For example, 20 of 50 done plus 5 from the current pool gives 0.5.
					LoadPercent.Value = (float) totalLoaded/totalInstancesToLoad;
				}

				if (!immediate) {
					activePool.MultiFrameInitialize(InitializationPausingPredicate);
				}
				else {
                    activePool.Initialize();
				}

				// In immediate mode, Initialize has already set LoadPercent to 1, so this loop
				// does not spin.
				while (activePool.LoadPercent < 1.0f) {
					if (totalInstancesToLoad > 0) {
						LoadPercent.Value = (float) (totalLoaded + activePool.LoadedCount)/totalInstancesToLoad;
					}
					
					if (!immediate) {
						yield return null;
					}
				}
				// Adds startSize, matching the amount summed into totalInstancesToLoad.
				totalLoaded += activePool.startSize;
			}
		}

		// LoadPercent is left alone when no totals were gathered, as with category loads.
		if (totalInstancesToLoad > 0) {
			LoadPercent.Value = 1.0f;
		}
	}

	/// <summary>
	/// Requests prefab loads, yielding a frame before every 10th pool. Loaded pools are queued and
	/// cancelled ones are uncounted.
	/// </summary>
	private IEnumerator AsyncPrefabLoadAndInitialize(List<ObjectPool> pools, bool doLoadPercent, bool immediate = false)
	{
		int totalToLoad = 0;
		var poolsLeftToLoad = new ReferenceValue<int>(0);
        var availableForLoad = new Queue<ObjectPool>();

		// done first for quick results - and vastly helps for loading cullers etc for "most" heavily used assets
		int i, maxPerYield = 10;
		for (i = 0; i < pools.Count; i++) {
            if (!immediate) {
                if (i % maxPerYield == 0) {
                    yield return null;
                }
            }
            // Counted before the call, because completion can fire inside AsyncPrefabLoad when the
            // prefab is already present or immediate is set.
            poolsLeftToLoad.Value++;
			if (doLoadPercent) {
				totalToLoad += pools[i].startSize;
			}

            pools[i].AsyncPrefabLoad(pool => {
				availableForLoad.Enqueue(pool);
			}, pool => {
				poolsLeftToLoad.Value--;
			});
		}

		// Started after every pool has been counted, so the consumer cannot see zero and exit
		// early.
		StartCoroutine(LoadQueuedPools(availableForLoad, poolsLeftToLoad, totalToLoad, immediate));
	}

	public void CleanThePool()
	{
		Log.Message("ObjectPoolManager  CleanThePool()");
        foreach (var kvPool in _pools) {
			// Each pool skips the unload, so it runs once for all pools afterwards.
			kvPool.Value.TearDown(false);
		}
		Resources.UnloadUnusedAssets();
	}

	private void Initialize()
    {
		var pools = GetComponentsInChildren<ObjectPool>();
        var tempNeedsInitialized = new List<ObjectPool>();
        for (int i = 0; i < pools.Length; i++) {
			// Keyed by GameObject name. Two child pools with the same name make Add throw.
			_pools.Add(pools[i].name, pools[i]);
			if (pools[i].InitializeOnLoad && !pools[i].InInitializeCall() && !pools[i].Initialized()) {
                tempNeedsInitialized.Add(pools[i]);
            }
        }

        // Only this startup load passes doLoadPercent true and drives LoadPercent.
        StartCoroutine(AsyncPrefabLoadAndInitialize(tempNeedsInitialized, true));
    }

    // explicit but dirty - is not a dictionary, is exploring (for now) a left join contruct
    public void InitializeCategories(HashSet<string> categoryNames, bool immediate = false)
    {
        // A pool matches when any of its categories is in the set. Pools with no categories never
        // match.
        var needsInitialized =
            (from kv in _pools      // dictionary is pool name to pool
            where categoryNames.Intersect(kv.Value.Categories).Any() 
                  && !kv.Value.InInitializeCall() && !kv.Value.Initialized()
            select kv.Value).ToList();
        
        StartCoroutine(AsyncPrefabLoadAndInitialize(needsInitialized, false, immediate));
    }

    // explicit but dirty - is not a dictionary, is exploring (for now) a left join contruct
    public void TearDownCategories(HashSet<string> categoryNames)
    {
        foreach (var kv in _pools) // dictionary is pool name to pool
        {
            if (categoryNames.Intersect(kv.Value.Categories).Any()) {
                kv.Value.TearDown(false);
            }
        }
        Resources.UnloadUnusedAssets();
    }

    public void InitializeCategory(string categoryName, bool immediate = false)
	{
		var namesToInitialize = new HashSet<string> {categoryName};
		InitializeCategories(namesToInitialize, immediate);
	}

    public void TearDownCategory(string categoryName)
    {
        var namesToTearDown = new HashSet<string>{categoryName};
        TearDownCategories(namesToTearDown);
    }

    /// <summary>
    /// Fills out the prefab reference for a pool which was constructed at editor in PLAY mode (scene pool mode)
    /// </summary>
    /// <returns>True if pool was carrying default empty prefab reference and not null returned.</returns>
    /// <param name="prefab">prefab for the direct reference</param>
    public bool InitializePoolWithPrefab(GameObject prefab)
	{
		var pool = GetPool(prefab);
		// GetPool creates missing pools with this prefab already set. So this returns true only
		// for an existing pool without a prefab.
		if (pool.prefab == null) {
			pool.prefab = prefab;
			return true;
		}
		else {
			return false;
		}
	}

	/// <summary>
	/// Returns a given pool for a prefab.  If it does not exist, it will create it.
	/// Based off the prefab's iname.
	/// </summary>
	/// <param name="prefab">GameObject to create a pool based on.</param>
	/// <returns>An ObjectPool.</returns>
	public ObjectPool GetPool(GameObject prefab, int startSize = 1)
	{
		ObjectPool pool;
		// Prefabs that share a name share one pool. A new pool is filled synchronously to
		// startSize.
		if (!_pools.TryGetValue(prefab.name, out pool)) {
			var go = new GameObject(prefab.name);
			go.transform.SetParent(transform);
			pool = go.AddComponent<ObjectPool>();
			pool.prefab = prefab;
			pool.startSize = startSize;
			pool.Initialize();
			_pools.Add(prefab.name, pool);
		}
		return pool;
	}

	/// <summary>
	/// Returns a given pool for a prefab.  If it does not exist, it will not create it.
	/// </summary>
	/// <param name="prefabName">Name of the prefab to find.</param>
	/// <param name="logErrorIfNotFound">Name of the prefab to find.</param>
	/// <returns>An ObjectPool.</returns>
	public ObjectPool GetPool(string prefabName, bool logErrorIfNotFound = true)
	{
		ObjectPool pool;
		if (!_pools.TryGetValue(prefabName, out pool)) {
			if (logErrorIfNotFound) {
				Log.Error("Failed to find pool: [" + prefabName + "]");
			}
		}
		// Null when no pool has that name.
		return pool;
	}
	
	/// <summary>
	/// option to control sizes based on number of instances in play set up
	/// </summary>
	public void StripAndSave(BoundAdjust boundAdjust = BoundAdjust.HighWaterAdjust)
	{
	}


    public enum BoundAdjust
    {
        None,
        Expand,
        Increment,
        HighWaterAdjust,
        HighWaterSet
    }
}
