/*
 * Queue request that fetches the user's coupons. Process hands the controller both the queue's
 * plain callbacks and this request as the IRequestCallback, so a result reaches the queue and also
 * this request's own OnSuccess or OnFail. It is unsaved and fail-fast, is always accepted, and
 * needs SetValue before Process.
 */
using System;
using SyleRex.TG.Mediator.Bookkeeper.Coupons;
using SyleRex.TG.Mediator.Bookkeeper.Coupons.Controllers;

namespace SyleRex.TG.Mediator.Bookkeeper.Coupons
{
    public class RetrieveCouponsRequest : BookkeeperQueueRequestProcessable, ISetable<CouponsController>, IRequestCallback<TGCouponsContainer>, IFailableRequest
    {
        private CouponsController couponsController;

        public RetrieveCouponsRequest(Action<TGCouponsContainer> onSuccess, Action<Exception> onFail)
        {
            OnSuccess = onSuccess;
            OnFail = onFail;
        }

        public Action<TGCouponsContainer> OnSuccess { get; private set; }
        public Action<Exception> OnFail { get; private set; }

        public override bool IsSerializable()
        {
            return false;
        }

        /// <summary>
        /// Force execute is true, so per the base class description it runs immediately even when
        /// queued while another request is processing.
        /// </summary>
        public override bool IsForceExecute()
        {
            return true;
        }

        public override bool IsFailFast()
        {
            return true;
        }

        public override void Process(Action onSuccess, Action<Exception> onFail)
        {
            couponsController.RetrieveCoupons(this, onSuccess, onFail);
        }
        public override bool OnAddedToQueue()
        {
            return true;
        }
        public override void Process(IBookkeeperVisitor visitor)
        {
            visitor.Visit(this);
        }

        public void SetValue(CouponsController value)
        {
            couponsController = value;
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
