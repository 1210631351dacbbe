/*
 * Client and server contracts for an app's analytics events mapping, addressed by AppID. Get reads
 * the current entry, Put stores an AppEntityUpload, and GetContent fetches the content of one
 * numbered version.
 */
namespace Net.Sylerex.Octopus.Analytics
{
	using Net.Sylerex.Octopus.Analytics;
	using Net.Sylerex.Octopus.Apps;
	using IRT;
	using IRT.Transport.Client;
	using static IRT.Monadic;
	using System;
	using static IRT.Serialize.List;
	using static IRT.Serialize.Primitive;
	public interface IAnalyticsEventsMapperServiceClient<C> where C : class, IClientTransportContext
	{
		/// <summary>
		/// lastVersionContent is sent as a plain flag alongside the app id.
		/// </summary>
		void Get(AppID appID, bool lastVersionContent, Action<AnalyticsEventsMapperService.OutGet> onSuccess, Action<Exception> onFailure, Action onAny = null, C ctx = null);
		void Put(AppID appID, AppEntityUpload upload, Action<AnalyticsEventsMapperService.OutPut> onSuccess, Action<Exception> onFailure, Action onAny = null, C ctx = null);
		/// <summary>
		/// The version is a 64-bit long, passed with the app id that owns it.
		/// </summary>
		void GetContent(AppID appID, long version, Action<AnalyticsEventsMapperService.OutGetContent> onSuccess, Action<Exception> onFailure, Action onAny = null, C ctx = null);
	}

	public interface IAnalyticsEventsMapperServiceServer<C>
	{
		AnalyticsEventsMapperService.OutGet Get(C ctx, AppID appID, bool lastVersionContent);
		AnalyticsEventsMapperService.OutPut Put(C ctx, AppID appID, AppEntityUpload upload);
		AnalyticsEventsMapperService.OutGetContent GetContent(C ctx, AppID appID, long version);
	}
}
