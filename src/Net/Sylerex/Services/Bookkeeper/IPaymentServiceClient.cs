/*
 * Callback-based client contract for payments. It covers validating a payment, buying into a
 * target bucket, buying while disposing items, paging through purchase history, and migrating many
 * payments in one call. timeOffset is a nullable int, so callers can pass null to leave it unset.
 */
using System;
using System.Collections.Generic;
using IRT;
using IRT.Transport;
using IRT.Transport.Client;
using Net.Sylerex.Services.Bookkeeper;
using Net.Sylerex.Services.Shared;
namespace Net.Sylerex.Services.Bookkeeper {
// PaymentService

   public interface IPaymentServiceClient<C> where C : class, IClientTransportContext {
        void Validate(Payment payment, Action<PaymentService.OutValidate> onSuccess, Action<System.Exception> onFailure, Action onAny = null, C ctx = null);
        void Purchase(Payment payment, BucketID targetBucket, int? timeOffset, Action<PaymentService.OutPurchase> onSuccess, Action<System.Exception> onFailure, Action onAny = null, C ctx = null);
        /// <summary>
        /// Carries both a disposeAll flag and an explicit itemsToDispose list, together with the
        /// usual purchase arguments.
        /// </summary>
        void PurchaseAndDispose(Payment payment, bool disposeAll, List<ItemUnit> itemsToDispose, BucketID targetBucket, int? timeOffset, Action<PaymentService.OutPurchaseAndDispose> onSuccess, Action<System.Exception> onFailure, Action onAny = null, C ctx = null);
        void GetPurchases(OffsetLimit iterator, Action<PaymentService.OutGetPurchases> onSuccess, Action<System.Exception> onFailure, Action onAny = null, C ctx = null);
        void Migrate(List<Payment> payments, Action<PaymentService.OutMigrate> onSuccess, Action<System.Exception> onFailure, Action onAny = null, C ctx = null);
   }
}
