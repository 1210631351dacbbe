/*
 * Server counterpart for subscriptions: handlers take the context first and the same nullable
 * timezone and testTime, and return outputs synchronously.
 */
using System;
using IRT;
using IRT.Transport;
using Net.Sylerex.Services.Bookkeeper;
namespace Net.Sylerex.Services.Bookkeeper {
// SubscriptionService

   public interface ISubscriptionServiceServer<C> {
      SubscriptionService.OutRetrieve Retrieve(C ctx, int? timezone, DateTime? testTime);
      SubscriptionService.OutCollect Collect(C ctx, PackageID package, BucketID targetBucket, int? timezone, DateTime? testTime);
   }
}
