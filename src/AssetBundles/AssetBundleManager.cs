using System;
using System.Collections.Generic;
using System.IO;
using SharedCore;
using SyleRex.TG;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace AssetBundles
{
	/// <summary>
	/// Loads asset bundles by name from the registered folders (in the order they were registered)
	/// or from TG config nodes (downloaded by the TG file storage), and keeps each with a reference
	/// count. The dependencies of a bundle come from the platform's manifest bundle. Operations that
	/// wait for a bundle are ticked in Update.
	/// </summary>
	public class AssetBundleManager : MonoBehaviour
	{
		public const string BundleUnloadedAndDeletedEvent = "AssetBundleManager.BundleUnloadedAndDeletedEvent";

		private const string ManifestAssetName = "AssetBundleManifest";

		private readonly List<string> _bundleLocations = new List<string>();
		private readonly Dictionary<string, LoadedAssetBundle> _loadedBundles = new Dictionary<string, LoadedAssetBundle>();
		/// <summary>
		/// Bundles being loaded asynchronously, with the number of references asked for meanwhile.
		/// </summary>
		private readonly Dictionary<string, int> _loadingBundles = new Dictionary<string, int>();
		private readonly Dictionary<string, string> _loadingErrors = new Dictionary<string, string>();
		/// <summary>
		/// TG file location to the name of the bundle loaded from it, and the callbacks waiting for a
		/// TG download.
		/// </summary>
		private readonly Dictionary<string, string> _tgBundleNames = new Dictionary<string, string>();
		private readonly Dictionary<string, Action<AssetBundle>> _tgRequests = new Dictionary<string, Action<AssetBundle>>();
		private readonly List<AssetBundleLoadOperation> _inProgressOperations = new List<AssetBundleLoadOperation>();
		private AssetBundleManifest _manifest;

		public AssetBundleManifest AddAssetBundleManifestObject
		{
			set { _manifest = value; }
		}

		public static string GetStreamingAssetsPath()
		{
			return Application.streamingAssetsPath;
		}

		public void RegisterBundleLocation(string location)
		{
			if (!_bundleLocations.Contains(location))
			{
				_bundleLocations.Add(location);
			}
		}

		/// <summary>
		/// Loads the manifest from the bundle named after the platform: at once when sync, otherwise
		/// through an operation.
		/// </summary>
		public void Initialize(Action failCallback, bool sync)
		{
			string manifestBundleName = Utility.GetPlatformName();
			if (!sync)
			{
				LoadAssetBundleAsync(manifestBundleName, null, true);
				_inProgressOperations.Add(new AssetBundleLoadManifestOperation(manifestBundleName, ManifestAssetName, typeof(AssetBundleManifest), this, failCallback));
			}
			else if (LoadAssetBundleSync(manifestBundleName, failCallback, true))
			{
				_manifest = _loadedBundles[manifestBundleName].m_AssetBundle.LoadAsset<AssetBundleManifest>(ManifestAssetName);
			}
		}

		public bool IsAssetBundleDownloaded(string assetBundleName)
		{
			return _loadedBundles.ContainsKey(assetBundleName);
		}

		/// <summary>
		/// The bundle if it and its dependencies are loaded; null while they load, and then with the
		/// error if one of them failed.
		/// </summary>
		public LoadedAssetBundle GetLoadedAssetBundle(string assetBundleName, out string error)
		{
			LoadedAssetBundle bundle;
			if (_loadingErrors.TryGetValue(assetBundleName, out error) || !_loadedBundles.TryGetValue(assetBundleName, out bundle))
			{
				return null;
			}
			foreach (string dependency in GetDependencies(assetBundleName))
			{
				if (_loadingErrors.TryGetValue(dependency, out error) || !_loadedBundles.ContainsKey(dependency))
				{
					return null;
				}
			}
			return bundle;
		}

		/// <summary>
		/// Adds a reference to the bundle, loading it (and its dependencies) first when needed.
		/// </summary>
		public bool LoadAssetBundleSync(string assetBundleName, Action failCallback, bool isLoadingAssetBundleManifest)
		{
			LoadedAssetBundle loaded;
			if (_loadedBundles.TryGetValue(assetBundleName, out loaded))
			{
				loaded.m_ReferencedCount++;
				return true;
			}
			if (!isLoadingAssetBundleManifest)
			{
				foreach (string dependency in GetDependencies(assetBundleName))
				{
					LoadAssetBundleSync(dependency, failCallback, false);
				}
			}
			_loadingErrors.Remove(assetBundleName);
			AssetBundle bundle = null;
			for (int i = 0; i < _bundleLocations.Count && bundle == null; i++)
			{
				bundle = AssetBundle.LoadFromFile(Path.Combine(_bundleLocations[i], assetBundleName));
			}
			if (bundle == null)
			{
				Fail(assetBundleName, "Asset bundle " + assetBundleName + " was not found.", failCallback);
				return false;
			}
			_loadedBundles[assetBundleName] = new LoadedAssetBundle(bundle);
			return true;
		}

		public void LoadAssetBundleAsync(string assetBundleName, Action failCallback, bool isLoadingAssetBundleManifest)
		{
			LoadedAssetBundle loaded;
			int references;
			if (_loadedBundles.TryGetValue(assetBundleName, out loaded))
			{
				loaded.m_ReferencedCount++;
				return;
			}
			if (_loadingBundles.TryGetValue(assetBundleName, out references))
			{
				_loadingBundles[assetBundleName] = references + 1;
				return;
			}
			if (!isLoadingAssetBundleManifest)
			{
				foreach (string dependency in GetDependencies(assetBundleName))
				{
					LoadAssetBundleAsync(dependency, failCallback, false);
				}
			}
			_loadingErrors.Remove(assetBundleName);
			_loadingBundles[assetBundleName] = 1;
			LoadFromLocationAsync(assetBundleName, 0, failCallback);
		}

		/// <summary>
		/// Tries the registered locations one after the other until one holds the bundle.
		/// </summary>
		private void LoadFromLocationAsync(string assetBundleName, int location, Action failCallback)
		{
			if (location >= _bundleLocations.Count)
			{
				_loadingBundles.Remove(assetBundleName);
				Fail(assetBundleName, "Asset bundle " + assetBundleName + " was not found.", failCallback);
				return;
			}
			AssetBundleCreateRequest request = AssetBundle.LoadFromFileAsync(Path.Combine(_bundleLocations[location], assetBundleName));
			_inProgressOperations.Add(new AssetBundleLoadAsyncOperation(request, assetBundleName, this, bundle =>
			{
				if (bundle == null)
				{
					LoadFromLocationAsync(assetBundleName, location + 1, failCallback);
					return;
				}
				_loadedBundles[assetBundleName] = new LoadedAssetBundle(bundle) { m_ReferencedCount = _loadingBundles[assetBundleName] };
				_loadingBundles.Remove(assetBundleName);
			}, () =>
			{
				_loadingBundles.Remove(assetBundleName);
				Fail(assetBundleName, "Asset bundle " + assetBundleName + " failed to load.", failCallback);
			}));
		}

		/// <summary>
		/// Downloads (or takes from the TG file storage) the bundle that the node holds at path, and
		/// loads its dependencies. A bundle already loaded from there gets one more reference;
		/// requests made during the download wait for it.
		/// </summary>
		public void LoadAssetBundleFromTgNode(TGConfigNode node, string path, bool isLoadingAssetBundleManifest, Action<AssetBundle> successCallback, Action failCallback)
		{
			TGBinaryInfo info;
			if (!node.TryGetBinaryInfo(path, out info))
			{
				Log.Error("No asset bundle at " + node.Name + "." + path);
				if (failCallback != null)
				{
					failCallback();
				}
				return;
			}
			string location = info.Location;
			string bundleName;
			LoadedAssetBundle loaded;
			if (_tgBundleNames.TryGetValue(location, out bundleName) && _loadedBundles.TryGetValue(bundleName, out loaded))
			{
				loaded.m_ReferencedCount++;
				if (successCallback != null)
				{
					successCallback(loaded.m_AssetBundle);
				}
				return;
			}
			Action<AssetBundle> done = bundle =>
			{
				if (bundle == null)
				{
					if (failCallback != null)
					{
						failCallback();
					}
				}
				else if (successCallback != null)
				{
					successCallback(bundle);
				}
			};
			Action<AssetBundle> waiting;
			if (_tgRequests.TryGetValue(location, out waiting))
			{
				_tgRequests[location] = waiting + done;
				return;
			}
			_tgRequests[location] = done;
			node.GetAssetBundle(path, bundle =>
			{
				Action<AssetBundle> callbacks = _tgRequests[location];
				_tgRequests.Remove(location);
				if (bundle == null)
				{
					Log.Error("Failed to get asset bundle " + node.Name + "." + path);
				}
				else
				{
					_tgBundleNames[location] = bundle.name;
					_loadedBundles[bundle.name] = new LoadedAssetBundle(bundle) { m_ReferencedCount = callbacks.GetInvocationList().Length };
					if (isLoadingAssetBundleManifest)
					{
						_manifest = bundle.LoadAsset<AssetBundleManifest>(ManifestAssetName);
					}
					else
					{
						foreach (string dependency in GetDependencies(bundle.name))
						{
							LoadAssetBundleSync(dependency, null, false);
						}
						// The bundle's initializers announce what it holds (such as a tale's chapters).
						foreach (IBundleInitialize initializer in bundle.LoadAllAssets<IBundleInitialize>())
						{
							initializer.Initialize();
						}
					}
				}
				callbacks(bundle);
			});
		}

		/// <summary>
		/// Drops one reference; the last one unloads the bundle and drops a reference to each of its
		/// dependencies. A bundle that came from TG is forgotten and announced with
		/// BundleUnloadedAndDeletedEvent.
		/// </summary>
		public void UnloadAssetBundle(string assetBundleName)
		{
			LoadedAssetBundle bundle;
			if (!_loadedBundles.TryGetValue(assetBundleName, out bundle) || --bundle.m_ReferencedCount > 0)
			{
				return;
			}
			_loadedBundles.Remove(assetBundleName);
			bundle.OnUnload();
			foreach (string dependency in GetDependencies(assetBundleName))
			{
				UnloadAssetBundle(dependency);
			}
			foreach (KeyValuePair<string, string> tgBundle in _tgBundleNames)
			{
				if (tgBundle.Value == assetBundleName)
				{
					_tgBundleNames.Remove(tgBundle.Key);
					Messenger.Broadcast(BundleUnloadedAndDeletedEvent, assetBundleName);
					break;
				}
			}
		}

		/// <summary>
		/// Loads the bundle first if it is not loaded. Null (after the fail callback) when the bundle
		/// or the asset is missing.
		/// </summary>
		public UnityEngine.Object LoadAssetSync(string assetBundleName, string assetName, Type type, Action failCallback)
		{
			if (!_loadedBundles.ContainsKey(assetBundleName) && !LoadAssetBundleSync(assetBundleName, failCallback, false))
			{
				return null;
			}
			UnityEngine.Object asset = _loadedBundles[assetBundleName].m_AssetBundle.LoadAsset(assetName, type);
			if (asset == null)
			{
				Log.Error("Asset " + assetName + " of type " + type + " is not in asset bundle " + assetBundleName);
				if (failCallback != null)
				{
					failCallback();
				}
			}
			return asset;
		}

		public AssetBundleLoadAssetOperation LoadAssetAsync(string assetBundleName, string assetName, Type type, Action failCallback, bool isLoadingAssetBundleManifest)
		{
			if (!_loadedBundles.ContainsKey(assetBundleName))
			{
				LoadAssetBundleAsync(assetBundleName, null, isLoadingAssetBundleManifest);
			}
			AssetBundleLoadAssetOperation operation = new AssetBundleLoadAssetOperationFull(assetBundleName, assetName, type, this, failCallback);
			_inProgressOperations.Add(operation);
			return operation;
		}

		public AssetBundleLoadOperation LoadLevelAsync(string assetBundleName, string levelName, bool isAdditive, Action failCallback)
		{
			LoadAssetBundleAsync(assetBundleName, null, false);
			AssetBundleLoadOperation operation = new LoadLevelOperation(assetBundleName, levelName, isAdditive, this, failCallback);
			_inProgressOperations.Add(operation);
			return operation;
		}

		/// <summary>
		/// Loads the bundle, then the scene: at once when loadImmediate, otherwise asynchronously.
		/// </summary>
		public bool LoadLevelSync(string assetBundleName, string levelName, bool loadImmediate, bool isAdditive, Action failCallback)
		{
			if (!LoadAssetBundleSync(assetBundleName, failCallback, false))
			{
				return false;
			}
			LoadSceneMode mode = isAdditive ? LoadSceneMode.Additive : LoadSceneMode.Single;
			if (loadImmediate)
			{
				SceneManager.LoadScene(levelName, mode);
			}
			else
			{
				SceneManager.LoadSceneAsync(levelName, mode);
			}
			return true;
		}

		private string[] GetDependencies(string assetBundleName)
		{
			return _manifest == null ? new string[0] : _manifest.GetAllDependencies(assetBundleName);
		}

		private void Fail(string assetBundleName, string error, Action failCallback)
		{
			Log.Error(error);
			_loadingErrors[assetBundleName] = error;
			if (failCallback != null)
			{
				failCallback();
			}
		}

		private void Update()
		{
			foreach (AssetBundleLoadOperation operation in _inProgressOperations.ToArray())
			{
				if (!operation.Update())
				{
					_inProgressOperations.Remove(operation);
				}
			}
		}

		/// <summary>
		/// Loads a scene of a bundle once the bundle is loaded.
		/// </summary>
		private class LoadLevelOperation : AssetBundleLoadOperation
		{
			private readonly string _levelName;
			private readonly bool _isAdditive;
			private AsyncOperation _request;
			private bool _failed;

			public LoadLevelOperation(string assetBundleName, string levelName, bool isAdditive, AssetBundleManager manager, Action failCallback)
				: base(assetBundleName, manager, failCallback)
			{
				_levelName = levelName;
				_isAdditive = isAdditive;
			}

			public override bool Update()
			{
				if (_request != null || _failed)
				{
					return false;
				}
				string error;
				if (_bundleManager.GetLoadedAssetBundle(AssetBundleName, out error) != null)
				{
					_request = SceneManager.LoadSceneAsync(_levelName, _isAdditive ? LoadSceneMode.Additive : LoadSceneMode.Single);
					return false;
				}
				if (error == null)
				{
					return true;
				}
				_failed = true;
				if (_failCallback != null)
				{
					_failCallback();
				}
				return false;
			}

			public override bool IsDone()
			{
				return _failed || (_request != null && _request.isDone);
			}
		}
	}
}
