/*
 * Client contract for reading and writing per-app service settings in one environment, with a Get
 * and Set pair for each of the Fingerprint, Bookkeeper and Sonar configurations. Every call takes
 * the AppID and environment first, and each Set call adds its configuration object after them.
 * Results reach onSuccess or onFailure. Action and Exception carry the System prefix because
 * System is not imported.
 */
namespace Net.Sylerex.Octopus.Apps
{
	using Net.Sylerex.Services.Fingerprint;
	using Net.Sylerex.Services.Bookkeeper;
	using Net.Sylerex.Services.Sonar;
	using Net.Sylerex.Octopus.Apps;
	using Net.Sylerex.Octopus.Common;
	using IRT;
	using IRT.Transport.Client;
	using static IRT.Monadic;
	using static IRT.Serialize.Primitive;
	public interface IServicesConfigServiceClient<C> where C : class, IClientTransportContext
	{
		void GetFingerprintConfig(AppID app, Net.Sylerex.Octopus.Common.Environment env, System.Action<ServicesConfigService.OutGetFingerprintConfig> onSuccess, System.Action<System.Exception> onFailure, System.Action onAny = null, C ctx = null);
		/// <summary>
		/// The Fingerprint setter takes an ApplicationIntegrations value, while the Bookkeeper and
		/// Sonar setters take BookkeeperConfig and SonarConfiguration.
		/// </summary>
		void SetFingerprintConfig(AppID app, Net.Sylerex.Octopus.Common.Environment env, ApplicationIntegrations config, System.Action<ServicesConfigService.OutSetFingerprintConfig> onSuccess, System.Action<System.Exception> onFailure, System.Action onAny = null, C ctx = null);
		void GetBookkeeperConfig(AppID app, Net.Sylerex.Octopus.Common.Environment env, System.Action<ServicesConfigService.OutGetBookkeeperConfig> onSuccess, System.Action<System.Exception> onFailure, System.Action onAny = null, C ctx = null);
		void SetBookkeeperConfig(AppID app, Net.Sylerex.Octopus.Common.Environment env, BookkeeperConfig config, System.Action<ServicesConfigService.OutSetBookkeeperConfig> onSuccess, System.Action<System.Exception> onFailure, System.Action onAny = null, C ctx = null);
		void GetSonarConfig(AppID app, Net.Sylerex.Octopus.Common.Environment env, System.Action<ServicesConfigService.OutGetSonarConfig> onSuccess, System.Action<System.Exception> onFailure, System.Action onAny = null, C ctx = null);
		void SetSonarConfig(AppID app, Net.Sylerex.Octopus.Common.Environment env, SonarConfiguration config, System.Action<ServicesConfigService.OutSetSonarConfig> onSuccess, System.Action<System.Exception> onFailure, System.Action onAny = null, C ctx = null);
	}
}
