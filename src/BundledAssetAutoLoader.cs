/*
 * Base component that loads one bundled asset through ContentAssistant.main when enabled and
 * releases it when disabled. Loading is synchronous or by callback, depending on
 * LoadSynchronously. Both paths end in ReactToAssetLoaded, which stores the asset and passes it to
 * the subclass's OnAssetLoad. Subclasses decide what the asset is applied to and how it is
 * released.
 */
using UnityEngine;

public abstract class BundledAssetAutoLoader<T> : MonoBehaviour where T : Object
{
    public bool DestroyAssetOnDisable;
    public AssetByGuidBundleReference Asset;

    public bool LoadSynchronously = true;

    protected T _loadedAsset;

    private void OnEnable() => LoadAsset();

    protected virtual void LoadAsset()
    {
        // If the assistant is not yet available, only an error is logged and OnAssetLoad does not
        // run for this enable.
        if (ContentAssistant.main)
        {
            if (LoadSynchronously)
            {
                // A failure during a synchronous load is logged instead of escaping OnEnable.
                try
                {
                    ReactToAssetLoaded(SyncLoadOperation(Asset));
                }
                catch (System.Exception e)
                {
                    Log.Error($"Error on load of {Asset.ToString()}. Error: {e.Message}");
                }
            }
            else
            {
                AsyncLoadOperation(Asset, ReactToAssetLoaded);
            }
        }
        else Log.Error($"Attempted to load bundled asset before content assistant ready. Asset: {Asset.ToString()}");
    }

    /// <summary>
    /// Subclass cleanup runs first, then the asset may be destroyed, and the reference is cleared
    /// so the next enable starts fresh.
    /// </summary>
    private void OnDisable()
    {
        UnloadAsset();
        if (DestroyAssetOnDisable) Destroy(_loadedAsset);
        _loadedAsset = null;
    }

    protected void ReactToAssetLoaded(T asset)
    {
        _loadedAsset = asset;
        OnAssetLoad(_loadedAsset);
    }

    protected virtual T SyncLoadOperation(AssetByGuidBundleReference asset) => ContentAssistant.main.LoadResource(Asset, null) as T;

    protected virtual void AsyncLoadOperation(AssetByGuidBundleReference asset, System.Action<T> callback) => ContentAssistant.main.LoadResourceAsync<T>(asset, callback, null);

    protected abstract void OnAssetLoad(T asset);

    protected abstract void UnloadAsset();
}
