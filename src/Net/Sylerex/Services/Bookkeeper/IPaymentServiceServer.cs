/*
 * Synchronous server contract for the payment calls. Each handler takes the context first, then
 * the client's arguments in the same order, including the nullable timeOffset and the OffsetLimit
 * pager. It returns its PaymentService output type directly.
 */
using System.Collections.Generic;
using IRT;
using IRT.Transport;
using Net.Sylerex.Services.Bookkeeper;
using Net.Sylerex.Services.Shared;
namespace Net.Sylerex.Services.Bookkeeper {
// PaymentService

   public interface IPaymentServiceServer<C> {
      PaymentService.OutValidate Validate(C ctx, Payment payment);
      PaymentService.OutPurchase Purchase(C ctx, Payment payment, BucketID targetBucket, int? timeOffset);
      PaymentService.OutPurchaseAndDispose PurchaseAndDispose(C ctx, Payment payment, bool disposeAll, List<ItemUnit> itemsToDispose, BucketID targetBucket, int? timeOffset);
      PaymentService.OutGetPurchases GetPurchases(C ctx, OffsetLimit iterator);
      PaymentService.OutMigrate Migrate(C ctx, List<Payment> payments);
   }
}
