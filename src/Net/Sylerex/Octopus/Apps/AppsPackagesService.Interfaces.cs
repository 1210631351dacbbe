/*
 * Client and server contracts for an app's packages. They cover creating and updating packages
 * together with a list of Store values, registering or unregistering a package for an environment,
 * deleting one, and listing an app's packages. Server methods mirror the client, with the context
 * first and a synchronous AppsPackagesService.Out result.
 */
namespace Net.Sylerex.Octopus.Apps
{
	using Net.Sylerex.Services.Bookkeeper;
	using Net.Sylerex.Octopus.Common;
	using IRT;
	using IRT.Transport.Client;
	using static IRT.Monadic;
	using System.Collections.Generic;
	using System;
	using static IRT.Serialize.List;
	using static IRT.Serialize.Primitive;
	/// <summary>
	/// Client side of per-app packages. Both Environment spellings name
	/// Net.Sylerex.Octopus.Common.Environment; the prefix avoids a clash with System.Environment.
	/// </summary>
	public interface IAppsPackagesServiceClient<C> where C : class, IClientTransportContext
	{
		/// <summary>
		/// The stores list travels beside the package content rather than inside it, and
		/// UpdatePackage takes the same list alongside the full PortalAppPackage.
		/// </summary>
		void CreatePackage(AppID app, PortalAppPackageContent content, List<Store> stores, Action<AppsPackagesService.OutCreatePackage> onSuccess, Action<Exception> onFailure, Action onAny = null, C ctx = null);
		void UpdatePackage(PortalAppPackage package, List<Store> stores, Action<AppsPackagesService.OutUpdatePackage> onSuccess, Action<Exception> onFailure, Action onAny = null, C ctx = null);
		/// <summary>
		/// RegisterPackage and UnregisterPackage take the same PackageID and environment pair.
		/// </summary>
		void RegisterPackage(PackageID id, Net.Sylerex.Octopus.Common.Environment env, Action<AppsPackagesService.OutRegisterPackage> onSuccess, Action<Exception> onFailure, Action onAny = null, C ctx = null);
		void UnregisterPackage(PackageID id, Net.Sylerex.Octopus.Common.Environment env, Action<AppsPackagesService.OutUnregisterPackage> onSuccess, Action<Exception> onFailure, Action onAny = null, C ctx = null);
		void DeletePackage(PackageID id, Action<AppsPackagesService.OutDeletePackage> onSuccess, Action<Exception> onFailure, Action onAny = null, C ctx = null);
		void GetPackages(AppID app, Action<AppsPackagesService.OutGetPackages> onSuccess, Action<Exception> onFailure, Action onAny = null, C ctx = null);
	}

	/// <summary>
	/// C is unconstrained here, unlike on the client, whose class constraint is what lets ctx
	/// default to null.
	/// </summary>
	public interface IAppsPackagesServiceServer<C>
	{
		AppsPackagesService.OutCreatePackage CreatePackage(C ctx, AppID app, PortalAppPackageContent content, List<Store> stores);
		AppsPackagesService.OutUpdatePackage UpdatePackage(C ctx, PortalAppPackage package, List<Store> stores);
		AppsPackagesService.OutRegisterPackage RegisterPackage(C ctx, PackageID id, Net.Sylerex.Octopus.Common.Environment env);
		AppsPackagesService.OutUnregisterPackage UnregisterPackage(C ctx, PackageID id, Net.Sylerex.Octopus.Common.Environment env);
		AppsPackagesService.OutDeletePackage DeletePackage(C ctx, PackageID id);
		AppsPackagesService.OutGetPackages GetPackages(C ctx, AppID app);
	}
}
