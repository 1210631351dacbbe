/*
 * Callback-based client contract for reading subscriptions and collecting a package into a target
 * bucket. Both calls take a nullable timezone and a nullable testTime, so passing null leaves
 * either one unset.
 */
using System;
using IRT;
using IRT.Transport;
using IRT.Transport.Client;
using Net.Sylerex.Services.Bookkeeper;
namespace Net.Sylerex.Services.Bookkeeper {
// SubscriptionService

   public interface ISubscriptionServiceClient<C> where C : class, IClientTransportContext {
        void Retrieve(int? timezone, DateTime? testTime, Action<SubscriptionService.OutRetrieve> onSuccess, Action<System.Exception> onFailure, Action onAny = null, C ctx = null);
        void Collect(PackageID package, BucketID targetBucket, int? timezone, DateTime? testTime, Action<SubscriptionService.OutCollect> onSuccess, Action<System.Exception> onFailure, Action onAny = null, C ctx = null);
   }
}
