/*
 * Server side of the coupon service: handlers take the request context and then the client's
 * arguments, and return their outputs synchronously.
 */
using System;
using System.Collections.Generic;
using IRT;
using IRT.Transport;
using Net.Sylerex.Services.Bookkeeper;
namespace Net.Sylerex.Services.Bookkeeper {
// CouponsService

   public interface ICouponsServiceServer<C> {
      CouponsService.OutClaim Claim(C ctx, string code, BucketID targetBucket);
      CouponsService.OutPurchase Purchase(C ctx, CouponTemplateID id, List<Guid> recipients, BucketID costBucket);
      CouponsService.OutGetCoupons GetCoupons(C ctx);
   }
}
