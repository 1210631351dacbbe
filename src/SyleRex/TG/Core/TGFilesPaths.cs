/*
 * Exposes the SDK's file locations on top of TGPath. Init must run first: it sets up TGPath and
 * only then builds User and Bundles from its persistent data path, so both stay null until it is
 * called. The nested classes extend TGPath's path sets with extra files. They also wrap the
 * bundles folders in BundlesFolder to expose each folder's config and manifest paths.
 */
using SyleRex.TG.Tools;

namespace SyleRex.TG.Core
{
    /// <summary>
    /// Where the SDK keeps its files: TGPath's layout, plus the old-bundles folders, the config
    /// files and the context file.
    /// </summary>
    public static class TGFilesPaths
    {
        public static void Init()
        {
            TGPath.Init();
            User = new UserPaths(TGPath.PersistentDataPath);
            Bundles = new BundlesPaths(TGPath.PersistentDataPath);
        }

        public static string PersistentDataPath => TGPath.PersistentDataPath;

        public static UserPaths User { get; private set; }

        public static BundlesPaths Bundles { get; private set; }

        public class UserPaths : TGPath.UserDataPaths
        {
            public readonly string Context;
            public readonly string FlowPreparingList;

            public UserPaths(string persistentDataPath) : base(persistentDataPath)
            {
                // Both files sit directly in the persistent data folder, not in a subfolder.
                Context = StringUtils.CombinePath(persistentDataPath, "gameContext.tg");
                FlowPreparingList = StringUtils.CombinePath(persistentDataPath, "flowPreparing.tg");
            }
        }

        public class BundlesPaths : TGPath.BundlesDataPaths
        {
            /// <summary>
            /// These hide the base fields with new. Code holding a BundlesPaths gets BundlesFolder
            /// wrappers, while code holding the base type still gets the base paths.
            /// </summary>
            public new readonly BundlesFolder Preparing;
            public new readonly BundlesFolder Current;
            public readonly TGPath.BundlesDataPaths.BundlesPath Old;

            public BundlesPaths(string persistentDataPath) : base(persistentDataPath)
            {
                Preparing = new BundlesFolder(base.Preparing.BundlesFolder);
                Current = new BundlesFolder(base.Current.BundlesFolder);
                Old = new BundlesPath(LegacyOld);
            }
        }

        /// <summary>
        /// A bundles folder with its config ("cfg/config.json") and manifest ("cfg/manifest.json").
        /// </summary>
        public class BundlesFolder : TGPath.BundlesDataPaths.BundlesPathWithConfig
        {
            public readonly string Config;
            public readonly string ConfigManifest;

            public BundlesFolder(string folder) : base(folder)
            {
                // Exposes the base's ConfigJson and ManifestJson as fields of this folder.
                Config = ConfigJson;
                ConfigManifest = ManifestJson;
            }
        }
    }
}
