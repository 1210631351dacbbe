/*
 * Server side of that single call: it takes the context, application, user Guid and pager, and
 * returns the purchases output.
 */
using System;
using IRT;
using IRT.Transport;
using Net.Sylerex.Services.Bookkeeper;
using Net.Sylerex.Services.Shared;
namespace Net.Sylerex.Services.Bookkeeper {
// PrivatePaymentService

   public interface IPrivatePaymentServiceServer<C> {
      PrivatePaymentService.OutGetPurchases GetPurchases(C ctx, AppId app, Guid userId, OffsetLimit iterator);
   }
}
