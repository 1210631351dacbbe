/*
 * Builds the fixed file and folder locations where data is stored, all derived from one persistent
 * data path. The static constructor calls Init, which reads PersistenceDataPath.Value and creates
 * the user and bundle path sets. An inited flag makes later Init calls do nothing, so the paths
 * never change after the first call. The nested classes only combine a base path with fixed names
 * in their constructors and expose the results as read-only fields.
 */
using SyleRex.TG.Tools;
using SyleRex.TG.Tools.UnityThreadSafeAPI;

namespace SyleRex.TG.Core
{
    public static class TGPath
    {
        /// <summary>
        /// Set at the end of Init, so a second call returns before re-reading the persistent path.
        /// </summary>
        private static bool inited;
        
        static TGPath(){
            // Runs before the first use of any TGPath member, so callers need not call Init
            // themselves.
            Init();
        }

        public static void Init()
        {
            if (inited)
            {
                return;
            }

            // The base path is read once and kept; both nested path sets are built from this copy.
            PersistentDataPath = PersistenceDataPath.Value;

            User = new UserDataPaths(PersistentDataPath);
            Bundles = new BundlesDataPaths(PersistentDataPath);

            inited = true;
        }

        /// <summary>
        /// Private setter: only Init assigns it, so it stays fixed after initialization.
        /// </summary>
        public static string PersistentDataPath { get; private set; }

        public static UserDataPaths User { get; private set; }
        public static BundlesDataPaths Bundles { get; private set; }

        /// <summary>
        /// Per-user state files, each directly inside the persistent path with a .tg extension.
        /// </summary>
        public class UserDataPaths
        {
            public readonly string SaveControllerState;
            public readonly string LeaderboardsState;
            public readonly string DeviceIdData;
            public readonly string Telemetry;
            public readonly string Traits;
            public readonly string SentTraits;
            public readonly string PaymentsToSave;
            public readonly string PaymentsOld;
            public readonly string Payments;
            public readonly string UnprocessedPurchase;
            public readonly string Credentials;
            public readonly string Analytics;
            public readonly string ExchangesQueue;
            public readonly string BookkeeperQueue;
            public readonly string UserInventory;
            public readonly string StorePackages;
            public readonly string Subscriptions;
            public readonly string Coupons;
            public readonly string Flow;

            /// <summary>
            /// Each field joins the given path with one file name; for example, Credentials ends in
            /// "credentials.tg" and Traits in "context.tg".
            /// </summary>
            public UserDataPaths(string perstistancePath)
            {
                SaveControllerState = StringUtils.CombinePath(perstistancePath, "saveControllerState.tg");
                LeaderboardsState = StringUtils.CombinePath(perstistancePath, "leaderboardsState.tg");
                DeviceIdData = StringUtils.CombinePath(perstistancePath, "deviceIdData.tg");
                Telemetry = StringUtils.CombinePath(perstistancePath, "telemetry.tg");
                Traits = StringUtils.CombinePath(perstistancePath, "context.tg");
                SentTraits = StringUtils.CombinePath(perstistancePath, "sentContext.tg");
                PaymentsToSave = StringUtils.CombinePath(perstistancePath, "paymentsToSave.tg");
                // PaymentsOld and Payments point at different files: "paymentsData.tg" and
                // "purchaseHistory.tg".
                PaymentsOld = StringUtils.CombinePath(perstistancePath, "paymentsData.tg");
                UnprocessedPurchase = StringUtils.CombinePath(perstistancePath, "unprocessedPurchase.tg");
                Payments = StringUtils.CombinePath(perstistancePath, "purchaseHistory.tg");
                Credentials = StringUtils.CombinePath(perstistancePath, "credentials.tg");
                Analytics = StringUtils.CombinePath(perstistancePath, "analytics.tg");
                ExchangesQueue = StringUtils.CombinePath(perstistancePath, "exchangesQueue.tg");
                BookkeeperQueue = StringUtils.CombinePath(perstistancePath, "bookKeeperQueue.tg");
                UserInventory = StringUtils.CombinePath(perstistancePath, "userInventory.tg");
                StorePackages = StringUtils.CombinePath(perstistancePath, "storePackages.tg");
                Coupons = StringUtils.CombinePath(perstistancePath, "coupons.tg");
                Flow = StringUtils.CombinePath(perstistancePath, "flow.tg");
                Subscriptions = StringUtils.CombinePath(perstistancePath, "subscriptions.tg");
            }
        }

        /// <summary>
        /// Bundle state files and folders: controller state and preparing lists sit directly in the
        /// persistent path, while bundle content lives under a "bundles" folder.
        /// </summary>
        public class BundlesDataPaths
        {
            public readonly string Space;
            public readonly string ConfigControllerState;
            public readonly string ExperimentsControllerState;
            public readonly string GameEventsControllerState;
            public readonly string FlowPreparingList;
            public readonly string ExperimentsPreparingList;
            public readonly string GameEventsPreparingList;

            public readonly string FilesMeta;
            public readonly string FileStorage;

            public readonly BundlesPathWithConfig Preparing;
            public readonly BundlesPathWithConfig Current;

            public readonly string LegacyOld;

            public BundlesDataPaths(string persistence)
            {
                Space = StringUtils.CombinePath(persistence, "space.tg");

                ConfigControllerState = StringUtils.CombinePath(persistence, "confgControllerState.tg");
                ExperimentsControllerState = StringUtils.CombinePath(persistence, "experimentsControllerState.tg");
                GameEventsControllerState = StringUtils.CombinePath(persistence, "eventsControllerState.tg");

                FlowPreparingList = StringUtils.CombinePath(persistence, "flowPreparing.tg");
                ExperimentsPreparingList = StringUtils.CombinePath(persistence, "experimentsPreparing.tg");
                GameEventsPreparingList = StringUtils.CombinePath(persistence, "eventsPreparing.tg");

                FilesMeta = StringUtils.CombinePath(persistence, "files.tg");
                // A folder rather than a .tg file, unlike the other top-level entries.
                FileStorage = StringUtils.CombinePath(persistence, "fileStorage");
                // Local only: the "bundles" folder itself has no field, only its old, preparing
                // and current children.
                string bundle = StringUtils.CombinePath(persistence, "bundles");
                LegacyOld = StringUtils.CombinePath(bundle, "old");
                // Preparing and Current use the same BundlesPathWithConfig layout, under
                // bundles/preparing and bundles/current.
                Preparing = new BundlesPathWithConfig(StringUtils.CombinePath(bundle, "preparing"));
                Current = new BundlesPathWithConfig(StringUtils.CombinePath(bundle, "current"));
            }

            /// <summary>
            /// Subfolder layout of one bundle folder: cfg, experiments, events and flows directly
            /// beneath it.
            /// </summary>
            public class BundlesPath
            {
                public readonly string BundlesFolder;

                public readonly string ConfigFolder;
                public readonly string ExperimentsFolder;
                public readonly string EventsFolder;
                public readonly string FlowsFolder;

                public BundlesPath(string bundlesFolder)
                {
                    BundlesFolder = bundlesFolder;

                    ConfigFolder = StringUtils.CombinePath(BundlesFolder, "cfg");
                    ExperimentsFolder = StringUtils.CombinePath(BundlesFolder, "experiments");
                    EventsFolder = StringUtils.CombinePath(BundlesFolder, "events");
                    FlowsFolder = StringUtils.CombinePath(BundlesFolder, "flows");
                }
            }

            /// <summary>
            /// Adds the manifest and config JSON files inside the cfg subfolder; for example,
            /// Current.ConfigJson is bundles/current/cfg/config.json under the persistent path.
            /// </summary>
            public class BundlesPathWithConfig : BundlesPath
            {
                public readonly string ManifestJson;
                public readonly string ConfigJson;

                /// <summary>
                /// The base constructor runs first, so ConfigFolder is already set when the JSON
                /// paths are built from it.
                /// </summary>
                public BundlesPathWithConfig(string bundlesFolder) : base(bundlesFolder)
                {
                    ManifestJson = StringUtils.CombinePath(ConfigFolder, "manifest.json");
                    ConfigJson = StringUtils.CombinePath(ConfigFolder, "config.json");
                }
            }
        }
    }
}
