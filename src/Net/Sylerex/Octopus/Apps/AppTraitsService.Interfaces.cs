/*
 * Client and server contracts for app traits, keyed by AppID. Get reads with a lastVersionContent
 * flag, Put uploads an AppEntityUpload, and GetContent fetches a numbered version. Action and
 * Exception carry the System prefix because this file does not import System.
 */
namespace Net.Sylerex.Octopus.Apps
{
	using Net.Sylerex.Octopus.Apps;
	using IRT;
	using IRT.Transport.Client;
	using static IRT.Monadic;
	using static IRT.Serialize.Primitive;
	public interface IAppTraitsServiceClient<C> where C : class, IClientTransportContext
	{
		void Get(AppID appID, bool lastVersionContent, System.Action<AppTraitsService.OutGet> onSuccess, System.Action<System.Exception> onFailure, System.Action onAny = null, C ctx = null);
		void Put(AppID appID, AppEntityUpload upload, System.Action<AppTraitsService.OutPut> onSuccess, System.Action<System.Exception> onFailure, System.Action onAny = null, C ctx = null);
		void GetContent(AppID appID, long version, System.Action<AppTraitsService.OutGetContent> onSuccess, System.Action<System.Exception> onFailure, System.Action onAny = null, C ctx = null);
	}

	public interface IAppTraitsServiceServer<C>
	{
		AppTraitsService.OutGet Get(C ctx, AppID appID, bool lastVersionContent);
		AppTraitsService.OutPut Put(C ctx, AppID appID, AppEntityUpload upload);
		AppTraitsService.OutGetContent GetContent(C ctx, AppID appID, long version);
	}
}
