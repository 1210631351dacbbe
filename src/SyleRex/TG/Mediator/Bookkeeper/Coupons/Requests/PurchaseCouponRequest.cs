/*
 * Queue request that buys a coupon from a template for a list of recipients through
 * CouponsController, which SetValue must provide before Process. Process passes the template ID,
 * recipients and cost bucket with the queue's callbacks. The request is unsaved, fail-fast and not
 * force-executed, and it refuses entry to the queue while offline.
 */
using System;
using System.Collections.Generic;
using Net.Sylerex.Services.Bookkeeper;
using SyleRex.TG.Core.Net;
using SyleRex.TG.Mediator.Bookkeeper.Coupons;
using SyleRex.TG.Mediator.Bookkeeper.Coupons.Controllers;
using SyleRex.TG.Tools;
using IRT.Transport;

namespace SyleRex.TG.Mediator.Bookkeeper.Coupons.Requests
{
    public class PurchaseCouponRequest : BookkeeperQueueRequestProcessable<CouponPurchaseResponse>, ISetable<CouponsController>, IFailableRequest
    {
        private CouponsController couponsController;

        /// <summary>
        /// These are public settable fields, not constructor arguments, so OnFail must be assigned
        /// before the request is added to the queue for an offline rejection to be reported.
        /// </summary>
        public Action<TGTargetedCoupon> OnSuccess;
        public Action<Exception> OnFail;

        public PurchaseCouponRequest(Guid couponTemplateId, List<Guid> recipients, string costBucket)
        {
            CouponTemplateId = couponTemplateId;
            Recipients = recipients;
            CostBucket = costBucket;
        }

        public Guid CouponTemplateId { get; private set; }
        public List<Guid> Recipients { get; private set; }
        public string CostBucket { get; private set; }

        public override void Process(Action<CouponPurchaseResponse> onSuccess, Action<Exception> onFail)
        {
            couponsController.ProcessPurchaseRequest(CouponTemplateId, Recipients, CostBucket, onSuccess, onFail);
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

        public override bool OnAddedToQueue()
        {
            // Offline: IsOnline is false, result becomes true, OnFail gets a
            // BadConnectionException and false is returned. Online: true is returned and no
            // callback runs.
            bool result = !BaseSingleton<InternetConnectionChecker>.Instance.IsOnline;

            if(result && OnFail != null)
            {
                OnFail(new BadConnectionException("Can't claim coupon in offline."));
            }

            return !result;
        }

        public override void Process(IBookkeeperVisitor visitor)
        {
            visitor.Visit(this);
        }

        public void Failure(Exception exception)
        {
            if (OnFail != null)
            {
                OnFail(exception);
            }
        }
    }
}
