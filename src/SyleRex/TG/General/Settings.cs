using System;
using System.Collections.Generic;
using IRT.Marshaller;
using Net.Sylerex.Services.Bookkeeper;
using Newtonsoft.Json;
using SyleRex.TG.Bundles;
using SyleRex.TG.Bundles.Flow;
using SyleRex.TG.Core;
using SyleRex.TG.Mediator.LogonStrategy;
using SyleRex.TG.Mediator.Utils;
using SyleRex.TG.UnifiedSdk;
using UnityEngine;
using Environment = Net.Sylerex.Octopus.Common.Environment;

namespace SyleRex.TG.General
{
    /// <summary>
    /// The SDK's settings asset, loaded from the resource "TGSettings": the application, the
    /// environment and its service endpoints, logging, bundles, flows and services.
    /// </summary>
    public class Settings : ScriptableObject
    {
        [SerializeField] private string appId = Guid.Empty.ToString();
        [SerializeField] private string salt = string.Empty;

        public Environment Environment = Environment.Sandbox;

        /// <summary>
        /// Where the services of each environment answer.
        /// </summary>
        public EnvironmentEndpoints SandboxEndpoints = new EnvironmentEndpoints();
        public EnvironmentEndpoints LiveEndpoints = new EnvironmentEndpoints();

        public AvailableLogonStrategies LogonStrategy = AvailableLogonStrategies.DeviceBinding;
        public Platform Platform = Platform.Unknown;
        public string OneSignalAppId;

        public Core.GlobalLogSettings Log = new Core.GlobalLogSettings();
        public GeneralSettings General = new GeneralSettings();
        public BundlesSettings Bundles = new BundlesSettings();
        public FlowsSettings Flows = new FlowsSettings();
        public ServicesSettings Services = new ServicesSettings();
        public ContextSettings GameContext = new ContextSettings();
        public AnalyticsSettings Analytics = new AnalyticsSettings();

        public Guid AppId => new Guid(appId);

        public string AppIdString => AppId.ToString();

        public string GetAppSalt() => salt;

        public IEnvironmentEndpoints GetEnvironmentEndpoints() => Environment == Environment.Live ? LiveEndpoints : SandboxEndpoints;

        public Platform GetPlatform() => Platform;

        [Serializable]
        public class GeneralSettings
        {
            /// <summary>
            /// Seconds.
            /// </summary>
            public int HttpRequestTimeout = 30;
            public int SocketRequestTimeout = 30;
            public int SocketConnectionTimeout = 30;
        }

        [Serializable]
        public class FlowsSettings
        {
            public Dictionary<long, BundledFlow> BundledFlows = new Dictionary<long, BundledFlow>();

            /// <summary>
            /// Seconds between evaluations of a flow's time-dependent formulas.
            /// </summary>
            public float WaitIntervalForDynamicFormula = 1f;
        }
    }

    /// <summary>
    /// The base address of each service.
    /// </summary>
    [Serializable]
    public class EnvironmentEndpoints : IEnvironmentEndpoints
    {
        public string PortalUrl, DataStorageUrl, FingerprintUrl, VaultUrl, VortexUrl, SonarUrl, ClerkUrl, BookkeeperUrl, RushUrl;

        /// <summary>
        /// Sets every service to base (for a single server that answers them all).
        /// </summary>
        public void SetAll(string baseUrl) =>
            PortalUrl = DataStorageUrl = FingerprintUrl = VaultUrl = VortexUrl = SonarUrl = ClerkUrl = BookkeeperUrl = RushUrl = baseUrl;

        [JsonIgnore] public Uri Portal => ToUri(PortalUrl);
        [JsonIgnore] public Uri DataStorage => ToUri(DataStorageUrl);
        [JsonIgnore] public Uri Fingerprint => ToUri(FingerprintUrl);
        [JsonIgnore] public Uri Vault => ToUri(VaultUrl);
        [JsonIgnore] public Uri Vortex => ToUri(VortexUrl);
        [JsonIgnore] public Uri Sonar => ToUri(SonarUrl);
        [JsonIgnore] public Uri Clerk => ToUri(ClerkUrl);
        [JsonIgnore] public Uri Bookkeeper => ToUri(BookkeeperUrl);
        [JsonIgnore] public Uri Rush => ToUri(RushUrl);

        private static Uri ToUri(string url) => string.IsNullOrEmpty(url) ? null : new Uri(url);
    }

    [Serializable]
    public class ServicesSettings
    {
        public StoreSettings Store = new StoreSettings();
        public FacebookSettings Facebook = new FacebookSettings();
        public NotificationsSettings Notifications = new NotificationsSettings();

        [Serializable]
        public class FacebookSettings
        {
            public string AppId;
            public bool UseAppIdFromFbSettings = true;
        }

        [Serializable]
        public class NotificationsSettings
        {
            public enum NotificationInFocusDisplayOption { None, InAppAlert, Notification }

            public NotificationInFocusDisplayOption NotificationInFocusDisplay = NotificationInFocusDisplayOption.Notification;
        }
    }

    [Serializable]
    public class StoreSettings
    {
        public Store Store = Store.GooglePlay;

        /// <summary>
        /// The packages shipped with the game (the package service's JSON) and their time.
        /// </summary>
        public string BundledPackages = "[]";
        public DateTime BundledPackagesUpdateTime = DateTime.MinValue;
        public bool IgnoreZeroNumberOfPackages;

        public Store GetCurrentStore() => Store;

        public List<MultiStorePackage> GetBundledStorePackages() =>
            BaseTransportFactory.JsonNet.Unmarshal<List<MultiStorePackage>>(BundledPackages);
    }

    /// <summary>
    /// The analytics events the game may raise (flows check theirs against it), and the system
    /// events the SDK sends with the trait columns of each.
    /// </summary>
    [Serializable]
    public class AnalyticsSettings
    {
        public long Version;
        public List<long> EventIds = new List<long>();
        public bool SendSystemEvents = true;
        public Dictionary<int, Mediator.Analytics.AnalyticsEventTraitData[]> SystemEventTraits = new Dictionary<int, Mediator.Analytics.AnalyticsEventTraitData[]>();
    }

    /// <summary>
    /// A file of the local hashing: how local copies of downloaded files are checked.
    /// </summary>
    [Serializable]
    public class HashingSettings
    {
        public Mediator.Hash.AvaliableHashAlgorithm Algorithm = Mediator.Hash.AvaliableHashAlgorithm.None;
    }
}

namespace SyleRex.TG.Bundles
{
    /// <summary>
    /// The bundle options: which files ship with the game (in resource packages or not at all) and
    /// how the remote bundles are fetched.
    /// </summary>
    [Serializable]
    public class BundlesSettings : General.ConfigSettings
    {
        public int MaxNumberOfSimultaneousDownloads = 4;

        /// <summary>
        /// Location -> resource package (under the binaries folder) that holds its bytes.
        /// </summary>
        public Dictionary<string, string> BundledFiles = new Dictionary<string, string>();

        /// <summary>
        /// Location -> file that is fetched on first use instead of shipping.
        /// </summary>
        public Dictionary<string, LocalUnbundledFileInfo> UnbundledFiles = new Dictionary<string, LocalUnbundledFileInfo>();

        public Dictionary<string, General.BundledDelayedFileInfo> DelayedDownloadFiles = new Dictionary<string, General.BundledDelayedFileInfo>();

        public List<long> BundledGameEventIds = new List<long>();

        /// <summary>
        /// The config spaces of the environment the monitoring offers, and the one used by default.
        /// </summary>
        public List<SpaceInfo> AllSpaces = new List<SpaceInfo>();
        public string DefaultSpace;

        public bool LoadRemoteBundles => !DontLoadRemoteBundles;

        [Serializable]
        public class SpaceInfo
        {
            public Guid Id;
            public string Name;
        }
    }

    [Serializable]
    public class LocalUnbundledFileInfo
    {
        public string ServerSha256;
        public ReferenceFile Reference;
    }
}

namespace SyleRex.TG.Bundles.Flow
{
    /// <summary>
    /// A flow shipped with the game: its model JSON and when that model was made.
    /// </summary>
    [Serializable]
    public class BundledFlow
    {
        public DateTime UpdatedAt;
        public string Content;
    }
}

namespace SyleRex.TG.Core
{
    using SyleRex.TG.General.GlobalLogSettings;

    /// <summary>
    /// Which log levels each area writes, per environment.
    /// </summary>
    [Serializable]
    public class GlobalLogSettings
    {
        public LogSettings Rush = new LogSettings(), Notifications = new LogSettings(), Leaderboards = new LogSettings(),
            Analytics = new LogSettings(), Config = new LogSettings(), Store = new LogSettings(), Flow = new LogSettings(),
            LowLevel = new LogSettings(), TransportLogs = new LogSettings(), FbLogs = new LogSettings(), Bookkeeper = new LogSettings();
    }
}

namespace SyleRex.TG.General.GlobalLogSettings
{
    [Serializable]
    public class LogSettings
    {
        public bool SandboxLogs, SandboxWarnings = true, SandboxErrors = true;
        public bool LiveLogs, LiveWarnings, LiveErrors = true;
    }
}
