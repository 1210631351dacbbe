using System;
using Newtonsoft.Json.Linq;
using SyleRex.TG.Core;
using SyleRex.TG.Core.Model.Requests.Fingerprint;
using SyleRex.TG.Core.Model.Responses.Fingerprint;
using SyleRex.TG.Core.Persistence;
using SyleRex.TG.Mediator.Analytics;
using SyleRex.TG.Mediator.Controller;
using SyleRex.TG.Mediator.LogonStrategy;
using SyleRex.TG.Mediator.Utils;
using Net.Sylerex.Services.Bookkeeper;

namespace SyleRex.TG.Mediator
{
    /// <summary>
    /// The device's own id, by which a new player is created: found once by the strategy of the
    /// settings, then kept in the device-id file.
    /// </summary>
    public class LogonStrategyController
    {
        private readonly Guid space;
        private readonly SystemAnalyticsController systemAnalytics;
        private readonly PersistenceManager storage;
        private DeviceIdData data;

        public LogonStrategyController(Guid space, SystemAnalyticsController systemAnalytics)
        {
            this.space = space;
            this.systemAnalytics = systemAnalytics;
            storage = new PersistenceManager(TGFilesPaths.User.DeviceIdData, BaseController.settings.AppIdString);
            storage.Load(null, out data);
        }

        public string DeviceId => data?.DeviceId;

        public DeviceIdType DeviceIdType => data?.DeviceIdType ?? DeviceIdType.NONE;

        /// <summary>
        /// The secondary id a new identity is created with: the platform and the device id, with
        /// the id's kind and the config space in its meta.
        /// </summary>
        public FullSecondaryIdentifier SecondaryIdentifier => GetSecondaryIdentifier();

        public FullSecondaryIdentifier GetSecondaryIdentifier()
        {
            var meta = new JObject { ["deviceIdType"] = DeviceIdType.ToString() };
            if (space != Guid.Empty) meta["space"] = space.ToString();
            return new FullSecondaryIdentifier(new SecondaryIdentifier(PlatformIdType(), DeviceId, meta));
        }

        /// <summary>
        /// Gives the device id: the kept one, or a new one from the strategy (the first one is
        /// reported to analytics as the install).
        /// </summary>
        public void GetDeviceId(Action<string> callback)
        {
            if (data != null)
            {
                callback(data.DeviceId);
                return;
            }
            Strategy().GetId((id, type) =>
            {
                data = new DeviceIdData { DeviceId = id, DeviceIdType = type };
                storage.Save(data);
                systemAnalytics.SendAppInstall();
                callback(id);
            });
        }

        private IDefaultLogonStrategy Strategy()
        {
            switch (BaseController.settings.LogonStrategy)
            {
                case AvailableLogonStrategies.AdvertisingBinding:
                    return new AdvertisingIdLogonStrategy(BaseController.settings.Services.Store.GetCurrentStore() == Store.AmazonMarketplace);
                case AvailableLogonStrategies.RandomSid:
                    return new RandomSidLogonStrategy();
                default:
                    return new DeviceBindingLogonStrategy();
            }
        }

        private static SecondaryIdType PlatformIdType()
        {
            switch (BaseController.settings.GetPlatform())
            {
                case Platform.Ios: return SecondaryIdType.PLATFORM_IOS;
                case Platform.Android: return SecondaryIdType.PLATFORM_ANDROID;
                case Platform.MacOs: return SecondaryIdType.PLATFORM_MAC;
                case Platform.Pc: return SecondaryIdType.PLATFORM_WINDOWS;
                case Platform.Linux: return SecondaryIdType.PLATFORM_LINUX;
                case Platform.Web: return SecondaryIdType.PLATFORM_WEBGL;
                default: return SecondaryIdType.UNKNOWN;
            }
        }

        private class DeviceIdData
        {
            public string DeviceId;
            public DeviceIdType DeviceIdType;
        }
    }
}
