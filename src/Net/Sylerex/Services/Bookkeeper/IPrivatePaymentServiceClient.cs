/*
 * Client contract with a single callback-based call that pages through one user's purchases within
 * an application using an OffsetLimit iterator.
 */
using System;
using IRT;
using IRT.Transport;
using IRT.Transport.Client;
using Net.Sylerex.Services.Bookkeeper;
using Net.Sylerex.Services.Shared;
namespace Net.Sylerex.Services.Bookkeeper {
// PrivatePaymentService

   public interface IPrivatePaymentServiceClient<C> where C : class, IClientTransportContext {
        void GetPurchases(AppId app, Guid userId, OffsetLimit iterator, Action<PrivatePaymentService.OutGetPurchases> onSuccess, Action<System.Exception> onFailure, Action onAny = null, C ctx = null);
   }
}
