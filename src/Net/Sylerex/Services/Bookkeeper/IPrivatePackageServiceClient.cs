/*
 * Callback-based administrative client contract for packages. It covers registering, updating and
 * unregistering packages, listing an application's packages, and fetching one by PackageID.
 * Registration takes an AppId, a RegisterPackageRequest, the stores to register in and the
 * PackageID to assign.
 */
using System;
using System.Collections.Generic;
using IRT;
using IRT.Transport;
using IRT.Transport.Client;
using Net.Sylerex.Services.Bookkeeper;
using Net.Sylerex.Services.Shared;
namespace Net.Sylerex.Services.Bookkeeper {
// PrivatePackageService

   public interface IPrivatePackageServiceClient<C> where C : class, IClientTransportContext {
        void RegisterPackage(AppId app, RegisterPackageRequest package, List<Store> registerIn, PackageID id, Action<PrivatePackageService.OutRegisterPackage> onSuccess, Action<System.Exception> onFailure, Action onAny = null, C ctx = null);
        /// <summary>
        /// UpdatePackage has no separate ID or AppId parameter, and registerIn is passed again as a
        /// list of Store values.
        /// </summary>
        void UpdatePackage(UpdatePackageRequest package, List<Store> registerIn, Action<PrivatePackageService.OutUpdatePackage> onSuccess, Action<System.Exception> onFailure, Action onAny = null, C ctx = null);
        void UnregisterPackage(PackageID id, Action<PrivatePackageService.OutUnregisterPackage> onSuccess, Action<System.Exception> onFailure, Action onAny = null, C ctx = null);
        void GetRegisteredPackages(AppId app, Action<PrivatePackageService.OutGetRegisteredPackages> onSuccess, Action<System.Exception> onFailure, Action onAny = null, C ctx = null);
        void GetPackage(PackageID id, Action<PrivatePackageService.OutGetPackage> onSuccess, Action<System.Exception> onFailure, Action onAny = null, C ctx = null);
   }
}
