/*
 * Queue request that claims a coupon code through CouponsController, which the queue must supply
 * via SetValue before Process runs. Process forwards the code and target bucket together with the
 * queue's callbacks. The request is never written to the saved queue, is fail-fast and not
 * force-executed, and is always accepted by OnAddedToQueue. Failure reports errors to the OnFail
 * given at construction.
 */
using System;
using Net.Sylerex.Services.Bookkeeper;
using SyleRex.TG.Mediator.Bookkeeper.Coupons;
using SyleRex.TG.Mediator.Bookkeeper.Coupons.Controllers;
using SyleRex.TG.Mediator.Bookkeeper.Inventory;

namespace SyleRex.TG.Mediator.Bookkeeper.Coupons.Requests
{
    public class ClaimCouponRequest : BookkeeperQueueRequestProcessable<CouponClaimResponse>, ISetable<CouponsController>, IFailableRequest
    {
        private InventoryController inventoryController;
        private CouponsController couponsController;

        public readonly Action<TGUserInventory> OnSuccess;
        public readonly Action<Exception> OnFail;
        private readonly string couponCode;
        private readonly string targetBucket;

        public ClaimCouponRequest(string couponCode, string targetBucket, Action<TGUserInventory> onSuccess, Action<Exception> onFail)
		{
            this.couponCode = couponCode;
            this.targetBucket = targetBucket;

            OnSuccess = onSuccess;
            OnFail = onFail;
		}

        public override bool IsSerializable()
        {
            return false;
        }

        public override bool IsForceExecute()
        {
            return false;
        }

        public override bool IsFailFast()
        {
            return true;
        }

        public void SetValue(CouponsController value)
        {
            couponsController = value;
        }

        public override void Process(Action<CouponClaimResponse> onSuccess, Action<Exception> onFail)
        {
            couponsController.ProcessClaimRequest(couponCode, targetBucket, onSuccess, onFail);
        }

        public override bool OnAddedToQueue()
        {
            return true;
        }

        /// <summary>
        /// Overridden here because the generic base leaves visitor dispatch abstract; Visit
        /// receives this with its concrete type.
        /// </summary>
        public override void Process(IBookkeeperVisitor visitor)
        {
            visitor.Visit(this);
        }

        /// <summary>
        /// With a null OnFail, Failure does nothing.
        /// </summary>
        public void Failure(Exception exception)
        {
            if (OnFail != null)
            {
                OnFail(exception);
            }
        }
    }
}
