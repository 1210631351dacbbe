/*
 * Pairs a loaded bundle with a reference count that starts at one for its first user, and unloads
 * it on request while notifying subscribers.
 */
using System;
using UnityEngine;

namespace AssetBundles
{
    public class LoadedAssetBundle
    {
        public AssetBundle m_AssetBundle;
        public int m_ReferencedCount;

        public LoadedAssetBundle(AssetBundle assetBundle)
        {
            m_AssetBundle = assetBundle;
            m_ReferencedCount = 1;
        }

        internal event Action unload;

        /// <summary>
        /// Unload(false) releases the bundle but leaves objects already loaded from it alive;
        /// subscribers are told afterwards.
        /// </summary>
        internal void OnUnload()
        {
            m_AssetBundle.Unload(false);
            if (unload != null) unload();
        }
    }
}
