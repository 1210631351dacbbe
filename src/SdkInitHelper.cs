/*
 * Instantiates the listed SDK prefabs at startup, one per frame, as children of an object kept
 * across scene loads, and times each one with MeasureController.
 */
using System.Collections;
using System.Collections.Generic;
using SyleRex.TG.Core;
using UnityEngine;

public class SdkInitHelper : MonoBehaviour
{
    [SerializeField]
    private bool _editorOnly;

    [SerializeField]
    List<GameObject> SdkPrefabs = new List<GameObject>();

    private void Awake()
    {
        // With _editorOnly set, player builds skip everything, including the DontDestroyOnLoad
        // call.
        if (_editorOnly && !Application.isEditor)
        {
            return;
        }
        Log.Message("AWAKE FROM THE DEEP!  " + GetType() + "  " + name);
        DontDestroyOnLoad(gameObject.transform.gameObject);
        StartCoroutine(StartInit());
    }

    private IEnumerator StartInit()
    {
        int initCount = 0;
        foreach (var prefab in SdkPrefabs)
        {
            // A null entry is logged and skipped without a frame wait and is left out of
            // initCount. An exception is logged and rethrown, which ends the coroutine, so no
            // later prefabs are made and the summary line is not printed.
            try
            {
                if (prefab == null)
                {
                    Debug.LogError("SdkInit: prefab ref is null!");
                    continue;
                }
                Debug.Log("SdkInit: instantiating prefab " + prefab.name);
                MeasureController.MeasureStart($"SDKInit[{prefab.name}]");
                var instance = Instantiate(prefab);
                instance.transform.SetParent(gameObject.transform);
                MeasureController.MeasureEnd($"SDKInit[{prefab.name}]");
                ++initCount;
            }
            catch (System.Exception ex)
            {
                Debug.LogError($"SdkInit: Exception! {ex}");
                throw;
            }
            yield return null;
        }
        Debug.Log($"SdkInit: {initCount}/{SdkPrefabs.Count} SDK prefabs instantiated.");
    }
}
