using UnityEngine;
using static Host.GameStart;

namespace Host
{
    /// <summary>
    /// What the "Game" scene holds for the map: the region manager with the references the scene
    /// hands it, the map's config, its dialogs and bars (art is a blank placeholder).
    /// </summary>
    internal static class MapScene
    {
        /// <summary>The prefabs and dialogs the map needs, registered before the scenes load.</summary>
        internal static void CreateAssets()
        {
            Dialogs.AddRange(new[] { "MainMenuBottomBar", "MainMenuTopBar", "MapUI" });
        }

        /// <summary>The map's objects in the Game scene.</summary>
        internal static void Create()
        {
            var regions = Add<RegionManager>("RegionManager");
            Set(regions, "_regionContainer", new GameObject("Regions"));
            Set(regions, "_defaultCamera", new GameObject("MapCamera").AddComponent<Camera>());
            Set(regions, "_defaultUltraWideCamera", new GameObject("MapCameraUltraWide").AddComponent<Camera>());
            Set(regions, "_metadataBundleRef", new AssetByGuidBundleReference { AssetBundleName = "regions_metadata", AssetName = "regions_metadata", AssetType = typeof(RegionsMetadata) });
            Add<MapConfig>("MapConfig");
        }
    }
}
