/*
 * Client and server contracts for an app's configuration. They cover reading it, uploading a new
 * entry, fetching one version's content, promoting a version between spaces for an environment,
 * and listing promotions. The file has no `using System;`, so Action and Exception carry their
 * System prefix throughout.
 */
namespace Net.Sylerex.Octopus.Apps
{
	using Net.Sylerex.Octopus.Apps;
	using Net.Sylerex.Octopus.Common;
	using IRT;
	using IRT.Transport.Client;
	using static IRT.Monadic;
	using static IRT.Serialize.List;
	using static IRT.Serialize.Primitive;
	public interface IAppConfigServiceClient<C> where C : class, IClientTransportContext
	{
		/// <summary>
		/// Get carries two bool flags, lastVersionContent then includePromotions; swapping them at
		/// a call site still compiles, so keep the order.
		/// </summary>
		void Get(AppID appID, bool lastVersionContent, bool includePromotions, System.Action<AppConfigService.OutGet> onSuccess, System.Action<System.Exception> onFailure, System.Action onAny = null, C ctx = null);
		void Put(AppID appID, AppEntityUpload upload, System.Action<AppConfigService.OutPut> onSuccess, System.Action<System.Exception> onFailure, System.Action onAny = null, C ctx = null);
		void GetContent(AppID appID, long version, System.Action<AppConfigService.OutGetContent> onSuccess, System.Action<System.Exception> onFailure, System.Action onAny = null, C ctx = null);
		/// <summary>
		/// Promote names the config by app and version and sends a forced flag together with the
		/// environment and the source and destination spaces.
		/// </summary>
		void Promote(AppID appID, long version, Net.Sylerex.Octopus.Common.Environment env, bool forced, SpaceID fromSpace, SpaceID toSpace, System.Action<AppConfigService.OutPromote> onSuccess, System.Action<System.Exception> onFailure, System.Action onAny = null, C ctx = null);
		void GetPromotions(AppID appID, System.Action<AppConfigService.OutGetPromotions> onSuccess, System.Action<System.Exception> onFailure, System.Action onAny = null, C ctx = null);
	}

	public interface IAppConfigServiceServer<C>
	{
		AppConfigService.OutGet Get(C ctx, AppID appID, bool lastVersionContent, bool includePromotions);
		AppConfigService.OutPut Put(C ctx, AppID appID, AppEntityUpload upload);
		AppConfigService.OutGetContent GetContent(C ctx, AppID appID, long version);
		AppConfigService.OutPromote Promote(C ctx, AppID appID, long version, Net.Sylerex.Octopus.Common.Environment env, bool forced, SpaceID fromSpace, SpaceID toSpace);
		AppConfigService.OutGetPromotions GetPromotions(C ctx, AppID appID);
	}
}
