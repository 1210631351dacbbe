/*
 * Acts as a singleton content hub for a Unity scene: it looks up prefabs by name, loads assets and
 * scenes from asset bundles through an AssetBundleManager, and maps reward keys to sprites and
 * prefabs. Awake makes the first instance main and runs Initialize, which indexes the inspector
 * lists into dictionaries and initializes the bundle manager. Start then loads the reward icon map
 * and any bundles listed for startup. Bundle loads come in sync forms that return the asset and
 * coroutine-driven async forms that hand it to a callback, many of them checking an
 * AssetByGuidBundleReference's stored type first. Resources-folder prefabs are loaded by key or
 * category and released by dropping the reference and calling Resources.UnloadUnusedAssets.
 */
using AssetBundles;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using Object = UnityEngine.Object;

public class ContentAssistant : MonoBehaviour
{
	/// <summary>
	/// One entry in either cItems or ResourceItems: cItems entries carry a direct prefab reference
	/// in item, while ResourceItems entries carry a Resources path whose file name becomes itemName
	/// and whose prefab is loaded into item on demand.
	/// </summary>
	[Serializable]
	public class ContentAssistantItem
	{
		public GameObject item;

		public string itemGUID;

		public string itemName;

		public string itemPath;

		public string category;

		public ContentAssistantItem()
		{
		}

		public ContentAssistantItem(GameObject _item, string _category)
		{
			item = _item;
			category = _category;
		}

		public ContentAssistantItem(string _path, string _category)
		{
			itemPath = _path;
			category = _category;
		}
	}

	/// <summary>
	/// Set by Initialize; Awake only calls Initialize while this is still null, so the first
	/// instance to wake claims it.
	/// </summary>
	public static ContentAssistant main;

	[SerializeField]
	private AssetBundleManager _bundleManager;

	/// <summary>
	/// Keyed by each prefab's GameObject name in Initialize, so every entry needs a non-null item.
	/// </summary>
	public List<ContentAssistantItem> cItems = new List<ContentAssistantItem>();

	public List<ContentAssistantItem> ResourceItems = new List<ContentAssistantItem>();

	[SerializeField]
	private ContentRewardIcons RewardIcons;
	/// <summary>
	/// Filled in Start from the bundle asset named by RewardIcons; the reward and cost-type lookups
	/// below need Start to have run first.
	/// </summary>
	private RewardIconDataMap _rewardIconMap;

	/// <summary>
	/// Lookup for cItems, searched before resourceContent by FindItem.
	/// </summary>
	private Dictionary<string, ContentAssistantItem> content = new Dictionary<string, ContentAssistantItem>();

	private Dictionary<string, ContentAssistantItem> resourceContent = new Dictionary<string, ContentAssistantItem>();

	/// <summary>
	/// Each name is loaded synchronously, in array order, during Start.
	/// </summary>
	[SerializeField]
	private string[] _bundlesToLoadOnStart;

	/// <summary>
	/// Holds the instance most recently made by the positioned GetItem overloads.
	/// </summary>
	private GameObject zObj;

	private Transform stack;

	/// <summary>
	/// Set while LoadResourceAsyncCoroutine waits on its request and cleared when it finishes; with
	/// overlapping loads it holds the latest started request, and whichever finishes first clears
	/// it.
	/// </summary>
	public static AssetBundleLoadAssetOperation CurrentLoadAsyncRequest;

	/// <summary>
	/// Returns null rather than throwing when the key has no sprite.
	/// </summary>
	public Sprite GetRewardIcon(string key)
	{
		return _rewardIconMap.Map.ContainsKey(key) ? _rewardIconMap.Map[key] : null;
	}

	public bool HasRewardIcon(string key)
	{
		return _rewardIconMap.Map.ContainsKey(key);
	}

	/// <summary>
	/// A price's cost type (gold, cherry) is shown with the icon of that currency's reward.
	/// </summary>
	public bool HasCostTypeIcon(string costType)
	{
		return HasRewardIcon(costType);
	}

	public Sprite GetCostTypeIcon(string costType)
	{
		return GetRewardIcon(costType);
	}

	/// <summary>
	/// Prefab counterpart of GetRewardIcon, read from the map's MapPrefab table.
	/// </summary>
	public GameObject GetRewardPrefab(string key)
	{
		return _rewardIconMap.MapPrefab.ContainsKey(key) ? _rewardIconMap.MapPrefab[key] : null;
	}

	public bool HasRewardPrefab(string key)
	{
		return _rewardIconMap.MapPrefab.ContainsKey(key);
	}

	private void Awake()
	{
	    Log.Message("AWAKE FROM THE DEEP!  " + GetType() + "  " + name);
		// Falls back to an AssetBundleManager on the same GameObject when none was assigned in the
		// inspector; Initialize uses it, so this must run before the call below.
		if (!_bundleManager)
		{
			_bundleManager = GetComponent<AssetBundleManager>();
		}
		if (main == null)
		{
			Initialize();
		}
		// Every instance, main or not, gets its own empty child named Stack.
		stack = new GameObject().transform;
		stack.name = "Stack";
		stack.parent = base.transform;
	}

	protected void Start()
	{
		// The map is an instantiated copy of the bundle asset; if that asset is not a
		// RewardIconDataMap, the as cast leaves the map null.
		_rewardIconMap = LoadAndInstantiateScriptableObjectResource(RewardIcons.rewardIconsAssetBundle) as RewardIconDataMap;
		if (_bundlesToLoadOnStart != null)
		{
			for (int i = 0; i < _bundlesToLoadOnStart.Length; i++)
			{
				LoadAssetBundleSync(_bundlesToLoadOnStart[i]);
			}
		}
	}

	/// <summary>
	/// Unity calls Reset in the editor when the component is added or reset, so the manager
	/// reference is pre-filled from the same GameObject.
	/// </summary>
	private void Reset()
	{
		if (!_bundleManager)
		{
			_bundleManager = GetComponent<AssetBundleManager>();
		}
	}

	public void Initialize(Action failCallback = null)
	{
		main = this;
		// Only content is cleared before refilling; Dictionary.Add throws on a duplicate key, so
		// names in cItems and file names in ResourceItems must each be unique, and resourceContent
		// must be empty when this runs.
		content.Clear();
		foreach (ContentAssistantItem cItem in cItems)
		{
			content.Add(cItem.item.name, cItem);
		}
		foreach (ContentAssistantItem resourceItem in ResourceItems)
		{
			// Takes the text after the last forward or back slash: "Prefabs/UI\Button" gives
			// max(7, 10) = 10 and itemName "Button"; a path with no slash gives -1 and keeps the
			// whole path.
			int lastSeparator = resourceItem.itemPath.LastIndexOf('/');
			lastSeparator = Mathf.Max(lastSeparator, resourceItem.itemPath.LastIndexOf('\\'));
			resourceItem.itemName = resourceItem.itemPath.Substring(lastSeparator + 1);
			resourceContent.Add(resourceItem.itemName, resourceItem);
		}
		// The streaming assets location is registered before the manager is initialized, with the
		// caller's failCallback passed through.
		_bundleManager.RegisterBundleLocation(AssetBundleManager.GetStreamingAssetsPath());
		_bundleManager.Initialize(failCallback, true);
	}

	/// <summary>
	/// Instantiates straight under parent, then resets position, scale and anchored position
	/// through SetRectTransformParent.
	/// </summary>
	public GameObject InstantiateAndParentToRectTransform(GameObject prefab, Transform parent)
	{
		GameObject instance = Object.Instantiate(prefab, parent);
		SetRectTransformParent(instance, parent);
		return instance;
	}

	public void LoadAssetBundleSync(string bundleName, Action failCallback = null)
	{
		_bundleManager.LoadAssetBundleSync(bundleName, failCallback, false);
	}

	public void LoadAssetBundleAsync(string bundleName, Action failCallback = null)
	{
		_bundleManager.LoadAssetBundleAsync(bundleName, failCallback, false);
	}

	public void LoadAndDownloadAssetBundleFromTg(SyleRex.TG.TGConfigNode node, string path, Action<AssetBundle> successCallback = null, Action failCallback = null)
	{
		_bundleManager.LoadAssetBundleFromTgNode(node, path, false, successCallback, failCallback);
	}

	public void RequestUnloadAssetBundle(string bundleName)
	{
		_bundleManager.UnloadAssetBundle(bundleName);
	}

	public Object LoadResource(AssetByGuidBundleReference bundleRef, Action failCallback = null)
	{
		// Validity is only logged here; the load below runs either way, using the type stored in
		// the reference.
		if (!bundleRef.IsValid())
		{
			Log.Error(string.Format("Attempt to load invalid AssetByGuidBundleReference. {0}", bundleRef == null ? "NULL ref" : bundleRef.ToString()));
		}
		return _bundleManager.LoadAssetSync(bundleRef.AssetBundleName, bundleRef.AssetName, bundleRef.AssetType, failCallback);
	}

	public Object LoadResource(string bundleName, string assetName, Type type, Action failCallback = null)
	{
		return _bundleManager.LoadAssetSync(bundleName, assetName, type, failCallback);
	}

	/// <summary>
	/// Casts with as, so an asset of another type yields null instead of throwing.
	/// </summary>
	public T LoadResource<T>(string bundleName, string assetName, Action failCallback = null) where T : Object
	{
		Object asset = LoadResource(bundleName, assetName, typeof(T), failCallback);
		if (asset)
		{
			return asset as T;
		}
		return null;
	}

	public T LoadResource<T>(AssetByGuidBundleReference bundleRef, Action failCallback = null) where T : Object
	{
		if (!bundleRef.IsValid())
		{
			Log.Error(string.Format("Attempt to load invalid AssetByGuidBundleReference resource. {0}", bundleRef == null ? "NULL ref" : bundleRef.ToString()));
		}
		// Unlike the untyped overload, the stored type must equal T exactly, so a subclass of T is
		// rejected with null before any load.
		if (typeof(T) != bundleRef.AssetType)
		{
			Log.Error(string.Format("Type mismatch in call to ContentAssistant.LoadResource<T>. Requested type: {0}. Type stored in ref: {1}.", typeof(T), bundleRef.AssetType));
			return null;
		}
		Object asset = LoadResource(bundleRef.AssetBundleName, bundleRef.AssetName, bundleRef.AssetType, failCallback);
		if (asset)
		{
			return asset as T;
		}
		return null;
	}

	public AssetBundleLoadOperation LoadSceneAssetAsync(AssetByGuidBundleReference bundleRef, bool isAdditive, Action failCallback = null)
	{
		if (!bundleRef.IsValid())
		{
			Log.Error(string.Format("Attempt to load invalid AssetByGuidBundleReference scene. {0}", bundleRef == null ? "NULL ref" : bundleRef.ToString()));
		}
		// Scene references must store UnityEngine.SceneManagement.Scene as their type; anything
		// else returns null without starting a load.
		if (typeof(Scene) != bundleRef.AssetType)
		{
			Log.Error(string.Format("Type mismatch in call to ContentAssistant.LoadSceneAssetAsync. Requested type: {0}. Type stored in ref: {1}.", typeof(Scene), bundleRef.AssetType));
			return null;
		}
		return _bundleManager.LoadLevelAsync(bundleRef.AssetBundleName, bundleRef.AssetName, isAdditive, failCallback);
	}

	public void LoadSceneAssetAsync(string assetBundleName, string levelName, bool isAdditive, Action failCallback = null)
	{
		_bundleManager.LoadLevelAsync(assetBundleName, levelName, isAdditive, failCallback);
	}

	/// <summary>
	/// Returns whatever LoadLevelSync reports, or false on a type mismatch; the flags are passed
	/// through unchanged.
	/// </summary>
	public bool LoadSceneAssetSync(AssetByGuidBundleReference bundleRef, bool loadImmediate = false, bool isAdditive = false, Action failCallback = null)
	{
		if (!bundleRef.IsValid())
		{
			Log.Error(string.Format("Attempt to load invalid AssetByGuidBundleReference scene. {0}", bundleRef == null ? "NULL ref" : bundleRef.ToString()));
		}
		if (typeof(Scene) != bundleRef.AssetType)
		{
			Log.Error(string.Format("Type mismatch in call to ContentAssistant.LoadSceneAssetSync. Requested type: {0}. Type stored in ref: {1}.", typeof(Scene), bundleRef.AssetType));
			return false;
		}
		return _bundleManager.LoadLevelSync(bundleRef.AssetBundleName, bundleRef.AssetName, loadImmediate, isAdditive, failCallback);
	}

	public bool LoadSceneAssetSync(string assetBundleName, string levelName, bool loadImmediate = false, bool isAdditive = false, Action failCallback = null)
	{
		return _bundleManager.LoadLevelSync(assetBundleName, levelName, loadImmediate, isAdditive, failCallback);
	}

	public GameObject LoadAndInstantiateResource(AssetByGuidBundleReference bundleRef, Action<GameObject> successCallback = null, Action failCallback = null)
	{
		if (!bundleRef.IsValid())
		{
			Log.Error(string.Format("Attempt to load invalid AssetByGuidBundleReference. {0}", bundleRef == null ? "NULL ref" : bundleRef.ToString()));
		}
		if (typeof(GameObject) != bundleRef.AssetType)
		{
			Log.Error(string.Format("Type mismatch in call to ContentAssistant.LoadAndInstantiateResource. Requested type: {0}. Type stored in ref: {1}.", typeof(GameObject), bundleRef.AssetType));
			return null;
		}
		Object asset = _bundleManager.LoadAssetSync(bundleRef.AssetBundleName, bundleRef.AssetName, bundleRef.AssetType, failCallback);
		if (asset)
		{
			GameObject prefab = asset as GameObject;
			if (prefab)
			{
				// The callback receives the new instance before it is returned, which is how the
				// parenting wrappers below adjust it.
				GameObject instance = Object.Instantiate(prefab);
				if (successCallback != null)
				{
					successCallback(instance);
				}
				return instance;
			}
		}
        else
        {
            // Only a missing asset is logged; an asset that loads but is not a GameObject falls
            // through to null without a log.
            Log.Error("LoadAndInstantiateResource() Failed to load " + bundleRef.AssetName);
        }
		return null;
	}

	public ScriptableObject LoadAndInstantiateScriptableObjectResource(AssetByGuidBundleReference bundleRef, Action<ScriptableObject> successCallback = null, Action failCallback = null)
	{
		if (!bundleRef.IsValid())
		{
			Log.Error(string.Format("Attempt to load invalid AssetByGuidBundleReference. {0}", bundleRef == null ? "NULL ref" : bundleRef.ToString()));
		}
		// Unlike the GameObject loaders, any type deriving from ScriptableObject is accepted, not
		// only an exact match.
		if (!typeof(ScriptableObject).IsAssignableFrom(bundleRef.AssetType))
		{
			Log.Error(string.Format("Type mismatch in call to ContentAssistant.LoadAndInstantiateResource. Requested type: {0}. Type stored in ref: {1}.", typeof(GameObject), bundleRef.AssetType));
			return null;
		}
		Object asset = _bundleManager.LoadAssetSync(bundleRef.AssetBundleName, bundleRef.AssetName, bundleRef.AssetType, failCallback);
		if (asset)
		{
			ScriptableObject scriptableObject = asset as ScriptableObject;
			if (scriptableObject)
			{
				// Returns a copy, so runtime changes do not touch the asset loaded from the
				// bundle.
				ScriptableObject instance = Object.Instantiate(scriptableObject);
				if (successCallback != null)
				{
					successCallback(instance);
				}
				return instance;
			}
		}
        else
        {
            Log.Error("LoadAndInstantiateResource() Failed to load " + bundleRef.AssetName);
        }
		return null;
	}

	public void SetRectTransformParent(GameObject child, Transform parent)
	{
		if (child != null)
		{
			if (parent != null)
			{
				// Assigning transform.parent keeps the world position, so the zeroing below is
				// what puts the child at the parent's origin; a null parent leaves the current
				// parent in place.
				child.transform.parent = parent;
			}
			child.transform.position = Vector3.zero;
			// Set after position, so the local value is the one that stands.
			child.transform.localPosition = Vector3.zero;
			child.transform.localScale = Vector3.one;
			RectTransform component = child.GetComponent<RectTransform>();
			// Only UI objects have a RectTransform; their anchoredPosition is zeroed too, relative
			// to the anchors.
			if (component)
			{
				component.anchoredPosition = new Vector2(0f, 0f);
			}
		}
	}

	/// <summary>
	/// This and the next method behave the same: load synchronously, instantiate with no parent,
	/// then reparent and reset the instance in the success callback; null comes back on any
	/// failure.
	/// </summary>
	public GameObject LoadFromBundleRectTranformSync(AssetByGuidBundleReference bundleRef, Transform parent = null, Action failCallback = null)
	{
		return LoadAndInstantiateResource(bundleRef, delegate (GameObject instance)
		{
			SetRectTransformParent(instance, parent);
		}, failCallback);
	}

	public GameObject LoadAndInstantiateAndParentResourceWithRectTransformSync(AssetByGuidBundleReference bundleRef, Transform parent = null, Action failCallback = null)
	{
		return LoadAndInstantiateResource(bundleRef, delegate (GameObject instance)
		{
			SetRectTransformParent(instance, parent);
		}, failCallback);
	}

	/// <summary>
	/// The instance is made with no parent at the origin, then moved under parent and reset before
	/// the caller's callback sees it.
	/// </summary>
	public void LoadAndInstantiateAndParentResourceWithRectTransformAsync(AssetByGuidBundleReference bundleRef, Transform parent = null, Action<GameObject> successCallback = null, Action failCallback = null)
	{
		LoadAndInstantiateResourceAsync(bundleRef, null, Vector3.zero, Quaternion.identity, delegate (GameObject instance)
		{
			SetRectTransformParent(instance, parent);
			if (successCallback != null)
			{
				successCallback(instance);
			}
		}, failCallback);
	}

	/// <summary>
	/// Name-based form with no validity, type or log checks; returns null if the asset is missing
	/// or not a GameObject.
	/// </summary>
	public GameObject LoadAndInstantiateResource(string bundleName, string assetName, Action failCallback = null)
	{
		Object asset = _bundleManager.LoadAssetSync(bundleName, assetName, typeof(GameObject), failCallback);
		if (asset)
		{
			GameObject prefab = asset as GameObject;
			if (prefab)
			{
				return Object.Instantiate(prefab);
			}
		}
		return null;
	}

	public Sprite LoadTextureAsSprite(AssetByGuidBundleReference bundleRef, Action failCallback = null)
	{
		Texture2D texture2D = LoadResource<Texture2D>(bundleRef, failCallback);
		if (texture2D)
		{
			// Covers the whole texture with a centered pivot, so a 256 by 128 texture gives the
			// rect (0, 0, 256, 128) and pivot (0.5, 0.5).
			return Sprite.Create(texture2D, new Rect(0f, 0f, texture2D.width, texture2D.height), new Vector2(0.5f, 0.5f));
		}
		return null;
	}

	public void LoadResourceAsync<T>(AssetByGuidBundleReference bundleRef, Action<T> callback, Action failCallback = null) where T : class
	{
		if (!bundleRef.IsValid())
		{
			Log.Error(string.Format("Attempt to load invalid AssetByGuidBundleReference. {0}", bundleRef == null ? "NULL ref" : bundleRef.ToString()));
		}
		// On a mismatch the coroutine never starts, so neither callback nor failCallback is called
		// by this method.
		if (typeof(T) != bundleRef.AssetType)
		{
			Log.Error(string.Format("Type mismatch in call to ContentAssistant.LoadResourceAsync<T>. Requested type: {0}. Type stored in ref: {1}.", typeof(T), bundleRef.AssetType));
		}
		else
		{
			StartCoroutine(LoadResourceAsyncCoroutine(bundleRef.AssetBundleName, bundleRef.AssetName, callback, failCallback));
		}
	}

	public void LoadResourceAsync<T>(string bundleName, string assetName, Action<T> callback, Action failCallback = null) where T : class
	{
		StartCoroutine(LoadResourceAsyncCoroutine(bundleName, assetName, callback, failCallback));
	}

	public void LoadAndInstantiateResourceAsync(AssetByGuidBundleReference bundleRef, Transform parent, Action<GameObject> callback = null, Action failCallback = null)
	{
		if (!bundleRef.IsValid())
		{
			Log.Error(string.Format("Attempt to load invalid AssetByGuidBundleReference. {0}", bundleRef == null ? "NULL ref" : bundleRef.ToString()));
		}
		if (typeof(GameObject) != bundleRef.AssetType)
		{
			Log.Error(string.Format("Type mismatch in call to ContentAssistant.LoadAndInstantiateResourceAsync. Requested type: {0}. Type stored in ref: {1}.", typeof(GameObject), bundleRef.AssetType));
		}
		else
		{
			StartCoroutine(LoadResourceAsyncCoroutine(bundleRef.AssetBundleName, bundleRef.AssetName, delegate (GameObject go)
			{
				// Instantiate with a parent places the copy relative to that parent, keeping the
				// prefab's local transform values.
				GameObject instance = Object.Instantiate(go, parent);
				if (callback != null)
				{
					callback(instance);
				}
			}, failCallback));
		}
	}

	public void LoadAndInstantiateResourceAsync(AssetByGuidBundleReference bundleRef, Transform parent, Vector3 localPosition, Quaternion rotation, Action<GameObject> callback = null, Action failCallback = null)
	{
		if (!bundleRef.IsValid())
		{
			Log.Error(string.Format("Attempt to load invalid AssetByGuidBundleReference. {0}", bundleRef == null ? "NULL ref" : bundleRef.ToString()));
		}
		if (typeof(GameObject) != bundleRef.AssetType)
		{
			Log.Error(string.Format("Type mismatch in call to ContentAssistant.LoadAndInstantiateResourceAsync. Requested type: {0}. Type stored in ref: {1}.", typeof(GameObject), bundleRef.AssetType));
		}
		else
		{
			StartCoroutine(LoadResourceAsyncCoroutine(bundleRef.AssetBundleName, bundleRef.AssetName, delegate (GameObject go)
			{
				GameObject instance = Object.Instantiate(go, parent);
				// Set after parenting, so both values are relative to parent, or to the world when
				// parent is null.
				instance.transform.localPosition = localPosition;
				instance.transform.localRotation = rotation;
				if (callback != null)
				{
					callback(instance);
				}
			}, failCallback));
		}
	}

	public void LoadAndInstantiateResourceAsync(string bundleName, string assetName, Transform parent, Vector3 localPosition, Quaternion rotation, Action<GameObject> callback = null, Action failCallback = null)
	{
		// No type check; T is inferred as GameObject from the anonymous method's parameter.
		StartCoroutine(LoadResourceAsyncCoroutine(bundleName, assetName, delegate (GameObject go)
		{
			GameObject instance = Object.Instantiate(go, parent);
			instance.transform.localPosition = localPosition;
			instance.transform.localRotation = rotation;
			if (callback != null)
			{
				callback(instance);
			}
		}, failCallback));
	}

	public bool IsAssetBundleLoaded(string assetBundleName)
	{
		// Bundle names starting with baked_ report as loaded without consulting the manager; all
		// others ask whether the bundle is downloaded.
		return assetBundleName.StartsWith("baked_") || _bundleManager.IsAssetBundleDownloaded(assetBundleName);
	}

	private IEnumerator LoadResourceAsyncCoroutine<T>(string bundleName, string assetName, Action<T> callback, Action failCallback = null) where T : class
	{
		// Runs on this MonoBehaviour, so it stops if its GameObject is deactivated or destroyed;
		// the request is run as a nested coroutine and waited on before the asset is read.
		AssetBundleLoadAssetOperation request = _bundleManager.LoadAssetAsync(bundleName, assetName, typeof(T), failCallback, false);
		CurrentLoadAsyncRequest = request;
		yield return StartCoroutine(request);
		CurrentLoadAsyncRequest = null;
		// The asset is read only after the request finishes, and the callback receives it as T.
		T asset = request.GetAsset<T>();
		if (callback != null)
		{
			callback(asset);
		}
	}

	public static Texture2D CreateTextureFromByteArray(byte[] bytes)
	{
		// The 2 by 2 size is a placeholder; LoadImage replaces it with the decoded image's
		// dimensions.
		Texture2D texture2D = new Texture2D(2, 2, TextureFormat.RGB24, false);
		texture2D.LoadImage(bytes);
		return texture2D;
	}

	public static Texture2D CreateTextureFromTextAsset(TextAsset asset)
	{
		return CreateTextureFromByteArray(asset.bytes);
	}

	/// <summary>
	/// Loads a Resources prefab by its file-name key; unknown keys are ignored.
	/// </summary>
	public void LoadResource(string key)
	{
		if (resourceContent.ContainsKey(key))
		{
			LoadResource(resourceContent[key]);
		}
	}

	public void UnloadResource(string key)
	{
		if (resourceContent.ContainsKey(key))
		{
			GameObject item = resourceContent[key].item;
			// Drops this cache's reference so UnloadUnusedAssets can free the prefab if nothing
			// else still references it.
			resourceContent[key].item = null;
			Resources.UnloadUnusedAssets();
		}
	}

	public void LoadResourceCategory(string category)
	{
		// Matches category exactly; entries already holding a prefab are skipped by LoadResource.
		foreach (KeyValuePair<string, ContentAssistantItem> item in resourceContent.Where((KeyValuePair<string, ContentAssistantItem> item) => item.Value.category == category))
		{
			LoadResource(item.Value);
		}
	}

	public void LoadResourceCategories(string[] categories)
	{
		if (categories != null)
		{
			int i = 0;
			for (int count = categories.Length; i < count; i++)
			{
				LoadResourceCategory(categories[i]);
			}
		}
	}

	public void UnloadResourceCategory(string category, bool unloadAssets = true)
	{
		foreach (KeyValuePair<string, ContentAssistantItem> item in resourceContent.Where((KeyValuePair<string, ContentAssistantItem> item) => item.Value.category == category))
		{
			item.Value.item = null;
		}
		// Callers dropping several categories pass false and run the sweep once at the end, as
		// UnloadResourceCategories does.
		if (unloadAssets)
		{
			Resources.UnloadUnusedAssets();
		}
	}

	public void UnloadResourceCategories(string[] categories)
	{
		if (categories != null)
		{
			int i = 0;
			for (int count = categories.Length; i < count; i++)
			{
				UnloadResourceCategory(categories[i], false);
			}
			// One sweep covers every category dropped above.
			Resources.UnloadUnusedAssets();
		}
	}

	public void UnloadAllResources()
	{
		foreach (KeyValuePair<string, ContentAssistantItem> item in resourceContent)
		{
			item.Value.item = null;
		}
		Resources.UnloadUnusedAssets();
	}

	private void LoadResource(ContentAssistantItem item)
	{
		// Skips entries already holding a prefab and entries with no path, so cItems entries,
		// which have no itemPath, are never loaded from Resources.
		if (!item.item && !string.IsNullOrEmpty(item.itemPath))
		{
			item.item = Resources.Load<GameObject>(item.itemPath);
		}
	}

	/// <summary>
	/// cItems entries win when a key exists in both dictionaries; an unknown key yields a new empty
	/// item rather than null.
	/// </summary>
	private ContentAssistantItem FindItem(string key)
	{
		if (content.ContainsKey(key))
		{
			return content[key];
		}
		if (resourceContent.ContainsKey(key))
		{
			return resourceContent[key];
		}
		return new ContentAssistantItem();
	}

	/// <summary>
	/// Goes through LoadResource by itemName so a Resources entry is loaded on first use before its
	/// prefab is returned.
	/// </summary>
	private GameObject GetItem(ContentAssistantItem item)
	{
		LoadResource(item.itemName);
		return item.item;
	}

	public T GetItem<T>(string key) where T : Component
	{
		GameObject item = GetItem(key);
		if (item)
		{
			return item.GetComponent<T>();
		}
		return null;
	}

	public T GetPrefab<T>(string key) where T : Component
	{
		GameObject prefab = GetPrefab(key);
		if (prefab)
		{
			return prefab.GetComponent<T>();
		}
		return null;
	}

	/// <summary>
	/// Returns a new instance of the prefab, never the cached prefab itself.
	/// </summary>
	public GameObject GetItem(string key)
	{
		GameObject item = GetItem(FindItem(key));
		return Object.Instantiate(item);
	}

	/// <summary>
	/// Delegates to GetItem, so callers get an instance, and GetPrefab&lt;T&gt; reads its component
	/// from that instance.
	/// </summary>
	public GameObject GetPrefab(string key)
	{
		return GetItem(key);
	}

	/// <summary>
	/// Stores the instance in zObj, places it at the world position, and returns its T component,
	/// which may be null.
	/// </summary>
	public T GetItem<T>(string key, Vector3 position) where T : Component
	{
		zObj = GetItem(key);
		zObj.transform.position = position;
		return zObj.GetComponent<T>();
	}

	public GameObject GetItem(string key, Vector3 position)
	{
		zObj = GetItem(key);
		zObj.transform.position = position;
		return zObj;
	}

	/// <summary>
	/// Rotation is applied in world space after GetItem has placed the instance.
	/// </summary>
	public GameObject GetItem(string key, Vector3 position, Quaternion rotation)
	{
		zObj = GetItem(key, position);
		zObj.transform.rotation = rotation;
		return zObj;
	}
}
