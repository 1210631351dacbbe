using static Host.GameStart;

namespace Host
{
    /// <summary>
    /// The content the game's bundles share: the regions' common art (a blank atlas), shipped in
    /// the streaming assets, which a region's own bundle depends on (the platform's manifest says
    /// so); the server serves region 2's bundle, and the game loads its dependency with it.
    /// </summary>
    internal static class ContentScene
    {
        /// <summary>The area's part: its bundles and their dependencies.</summary>
        internal static void Build()
        {
            Bundle("regions_common", "assets/regions/common/regions_atlas.png", new UnityEngine.Texture2D(1, 1) { name = "regions_atlas" });
            Dependencies["region2_bundle"] = new[] { "regions_common" };
        }
    }
}
