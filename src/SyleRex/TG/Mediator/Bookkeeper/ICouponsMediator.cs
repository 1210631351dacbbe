/*
 * Coupon operations: read the current coupons, claim one by code into a target bucket, buy a
 * coupon template for a list of recipients from a cost bucket, and retrieve coupons through
 * callbacks.
 */
using System;
using System.Collections.Generic;

namespace SyleRex.TG.Mediator.Bookkeeper
{
    public interface ICouponsMediator
    {
        TGCouponsContainer GetApiCoupons();

        void Claim(string code, Action<TGUserInventory> onSuccess, Action<Exception> onFail, string targetBucket);

        void Purchase(Guid couponTemplateId, List<Guid> recipients, string costBucket, Action<TGTargetedCoupon> onSuccess, Action<Exception> onFail);

        void RetrieveCoupons(Action<TGCouponsContainer> onSuccess, Action<Exception> onFail);
    }
}
