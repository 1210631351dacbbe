/*
 * Synchronous server counterpart of the private package client. Handlers take the call context,
 * then the client's arguments in order, including the List<Store> for register and update. They
 * return PrivatePackageService outputs directly.
 */
using System.Collections.Generic;
using IRT;
using IRT.Transport;
using Net.Sylerex.Services.Bookkeeper;
using Net.Sylerex.Services.Shared;
namespace Net.Sylerex.Services.Bookkeeper {
// PrivatePackageService

   public interface IPrivatePackageServiceServer<C> {
      PrivatePackageService.OutRegisterPackage RegisterPackage(C ctx, AppId app, RegisterPackageRequest package, List<Store> registerIn, PackageID id);
      PrivatePackageService.OutUpdatePackage UpdatePackage(C ctx, UpdatePackageRequest package, List<Store> registerIn);
      PrivatePackageService.OutUnregisterPackage UnregisterPackage(C ctx, PackageID id);
      PrivatePackageService.OutGetRegisteredPackages GetRegisteredPackages(C ctx, AppId app);
      PrivatePackageService.OutGetPackage GetPackage(C ctx, PackageID id);
   }
}
