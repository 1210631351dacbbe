/*
 * Adds itself to ResourceManager's bundle manager list on enable, skipping the add when already
 * listed, and removes itself on disable. Its LoadFromBundle always returns null, because T is
 * constrained to Object.
 */
using UnityEngine;

namespace I2.Loc
{
	public class RegisterBundlesManager : MonoBehaviour, IResourceManager_Bundles {
    public void OnEnable() {
        if (!ResourceManager.pInstance.mBundleManagers.Contains((IResourceManager_Bundles)this))
            ResourceManager.pInstance.mBundleManagers.Add((IResourceManager_Bundles)this);
    }

    public void OnDisable() {
        ResourceManager.pInstance.mBundleManagers.Remove((IResourceManager_Bundles)this);
    }

    public T LoadFromBundle<T>(string path) where T : Object {
        return default (T);
    }
}
}
