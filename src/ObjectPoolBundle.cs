/*
 * Loads the pool's prefab through ContentAssistant's load-and-instantiate calls on BundleReference
 * instead of AssetReference. The async load runs as a coroutine stored in _initialize, so
 * CancelInitialize can stop it and fire the cancel callback.
 */
using System;
using System.Collections;
using SharedCore;
using UnityEngine;


/// <summary>
/// Object which constructs other objects intelligently.  Based off an initial prefab from an asset bundle.
/// </summary>
public class ObjectPoolBundle : ObjectPool
{
	public AssetByGuidBundleReference BundleReference;

	protected override bool InitializePrefabIfNeededSync()
	{
		if (prefab == null) {
			wasPrefabLoaded = true;
            // Whatever this call returns becomes the prefab that instances are cloned from.
            prefab = ContentAssistant.main.LoadAndInstantiateResource(BundleReference);

			if (prefab == null) {
				Debug.LogError("Failed to load: " + name);
			}
			return prefab != null;
		}
		
		return false;
	}

	protected override void InitializePrefabIfNeededAsync(Action<ObjectPool> onCompleteAction, Action<ObjectPool> aOnCancelAction, bool immediate = false)
	{
		CancelInitialize();
		onCancelAction = aOnCancelAction;
		if (prefab == null) {
			if (!immediate) {
				// Stored so a later CancelInitialize or Initialize can stop the wait.
				_initialize = StartCoroutine(LoadAndWatchLoadRequest(onCompleteAction)); }
			else {
				// Fall back to sync if we don't have an async-load bundle - mobile usually
                InitializePrefabIfNeededSync();
                // Completion is reported even when the sync load failed and the prefab is still
                // null.
                onCompleteAction(this);
			}
		} 
	}

	protected IEnumerator LoadAndWatchLoadRequest(Action<ObjectPool> onCompleteAction)
	{
        // Cleared by either the success or the error callback; on error the prefab stays null.
        ObservableValue<bool> bundleLoadingInProgress = new ObservableValue<bool>(true, false);
        ContentAssistant.main.LoadAndInstantiateResourceAsync(BundleReference, transform, (go) => {
            prefab = go;
            bundleLoadingInProgress.Value = false;

        }, () => {
            // error
            bundleLoadingInProgress.Value = false;
        });
		
        // Polled once per frame until a callback clears the flag.
        while (bundleLoadingInProgress.Value) {
			yield return null;
		}

		wasPrefabLoaded = true;
		_initialize = null;
		if (prefab == null) {
			Debug.LogError("Failed to load: " + name);
			// A null prefab takes the cancel path, which clears and invokes the stored callback.
			CallOnCancel();
		} else {
			onCancelAction = null;
			onCompleteAction(this);
		}
	}
}
