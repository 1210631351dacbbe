/*
 * Callback-based client contract for user-facing coupon calls. One call claims a coupon by code
 * into a bucket, one buys a template for a list of recipient GUIDs charged to a cost bucket, and
 * one lists coupons. Results arrive only through onSuccess or onFailure.
 */
using System;
using System.Collections.Generic;
using IRT;
using IRT.Transport;
using IRT.Transport.Client;
using Net.Sylerex.Services.Bookkeeper;
namespace Net.Sylerex.Services.Bookkeeper {
// CouponsService

   public interface ICouponsServiceClient<C> where C : class, IClientTransportContext {
        void Claim(string code, BucketID targetBucket, Action<CouponsService.OutClaim> onSuccess, Action<System.Exception> onFailure, Action onAny = null, C ctx = null);
        void Purchase(CouponTemplateID id, List<Guid> recipients, BucketID costBucket, Action<CouponsService.OutPurchase> onSuccess, Action<System.Exception> onFailure, Action onAny = null, C ctx = null);
        void GetCoupons(Action<CouponsService.OutGetCoupons> onSuccess, Action<System.Exception> onFailure, Action onAny = null, C ctx = null);
   }
}
