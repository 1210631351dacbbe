/*
 * Loads and instantiates a GameObject from an asset bundle reference through ContentAssistant and
 * returns its component of type T. It returns null, with an error log, when the reference is null
 * or nothing loads.
 */
using UnityEngine;

public static class OperationHelper
{
    public static T GetOperationComponent<T>(AssetByGuidBundleReference operationAssetBundle) where T : class
    {
        if (operationAssetBundle == null)
        {
            Debug.LogError("operationAssetBundle == null");
            return null as T;
        }
        
        GameObject operationGo =
            ContentAssistant.main.LoadAndInstantiateResource(operationAssetBundle, null);

        if (operationGo == null)
        {
            Debug.LogError("Can't load MainMap_StarFly resource");
            return null as T;
        }

        return operationGo.GetComponent<T>();
    }
}
