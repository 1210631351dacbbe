/*
 * Callback-based client contract with two package calls, retrieve and check. Their only inputs are
 * the result callbacks, the optional onAny callback and the transport context.
 */
using System;
using IRT;
using IRT.Transport;
using IRT.Transport.Client;
using Net.Sylerex.Services.Bookkeeper;
namespace Net.Sylerex.Services.Bookkeeper {
// PackageService

   public interface IPackageServiceClient<C> where C : class, IClientTransportContext {
        void Retrieve(Action<PackageService.OutRetrieve> onSuccess, Action<System.Exception> onFailure, Action onAny = null, C ctx = null);
        void Check(Action<PackageService.OutCheck> onSuccess, Action<System.Exception> onFailure, Action onAny = null, C ctx = null);
   }
}
