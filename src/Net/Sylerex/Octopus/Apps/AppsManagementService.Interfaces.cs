/*
 * Client and server contracts for app records: Create takes AppDetails, Update takes a whole App,
 * Retrieve and Delete take an AppID, and All takes no arguments.
 */
namespace Net.Sylerex.Octopus.Apps
{
	using Net.Sylerex.Octopus.Apps;
	using IRT;
	using IRT.Transport.Client;
	using static IRT.Monadic;
	using System;
	/// <summary>
	/// Each client method returns void and reports through onSuccess with the
	/// AppsManagementService.Out value or onFailure with an Exception; onAny and ctx may be left at
	/// null.
	/// </summary>
	public interface IAppsManagementServiceClient<C> where C : class, IClientTransportContext
	{
		void Create(AppDetails details, Action<AppsManagementService.OutCreate> onSuccess, Action<Exception> onFailure, Action onAny = null, C ctx = null);
		void Retrieve(AppID id, Action<AppsManagementService.OutRetrieve> onSuccess, Action<Exception> onFailure, Action onAny = null, C ctx = null);
		void Update(App app, Action<AppsManagementService.OutUpdate> onSuccess, Action<Exception> onFailure, Action onAny = null, C ctx = null);
		void Delete(AppID id, Action<AppsManagementService.OutDelete> onSuccess, Action<Exception> onFailure, Action onAny = null, C ctx = null);
		void All(Action<AppsManagementService.OutAll> onSuccess, Action<Exception> onFailure, Action onAny = null, C ctx = null);
	}

	public interface IAppsManagementServiceServer<C>
	{
		AppsManagementService.OutCreate Create(C ctx, AppDetails details);
		AppsManagementService.OutRetrieve Retrieve(C ctx, AppID id);
		AppsManagementService.OutUpdate Update(C ctx, App app);
		AppsManagementService.OutDelete Delete(C ctx, AppID id);
		AppsManagementService.OutAll All(C ctx);
	}
}
