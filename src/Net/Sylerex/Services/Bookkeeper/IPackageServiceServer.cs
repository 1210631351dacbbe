/*
 * Server counterpart of the package client; both handlers take only the call context.
 */
using IRT;
using IRT.Transport;
using Net.Sylerex.Services.Bookkeeper;
namespace Net.Sylerex.Services.Bookkeeper {
// PackageService

   public interface IPackageServiceServer<C> {
      PackageService.OutRetrieve Retrieve(C ctx);
      PackageService.OutCheck Check(C ctx);
   }
}
