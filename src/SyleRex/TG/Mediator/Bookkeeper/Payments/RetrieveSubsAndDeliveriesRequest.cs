/*
 * Queue request that refreshes subscriptions and deliveries through the store controller and hands
 * the caller a fresh snapshot. It is never persisted, runs forced and fails fast. Process reports
 * to both the queue's callbacks and the caller's own, while Failure reports only to the caller.
 */
using System;
using SyleRex.TG.Tools;

namespace SyleRex.TG.Mediator.Bookkeeper.Payments
{
    public class RetrieveSubsAndDeliveriesRequest : BookkeeperQueueRequestProcessable, ISetable<StoreController>,
        IFailableRequest
    {
        private readonly Action<TGUserSubsAndDeliveries> onSuccess;
        private readonly Action<Exception> onFail;
        protected StoreController storeController;

        public RetrieveSubsAndDeliveriesRequest(Action<TGUserSubsAndDeliveries> onSuccess, Action<Exception> onFail)
        {
            this.onSuccess = onSuccess;
            this.onFail = onFail;
        }

        public override bool IsSerializable()
        {
            return false;
        }

        public override bool IsForceExecute()
        {
            return true;
        }

        public override bool IsFailFast()
        {
            return true;
        }

        public override bool OnAddedToQueue()
        {
            return true;
        }

        /// <summary>
        /// The parameters shadow the fields, so plain onSuccess and onFail are the queue's
        /// callbacks, and this.onSuccess and this.onFail are the caller's.
        /// </summary>
        public override void Process(Action onSuccess, Action<Exception> onFail)
        {
            storeController.ProcessRetrieveSubscriptions(() =>
            {
                // The queue is told first; the snapshot is then built from the refreshed store
                // data and given to the caller.
                if (onSuccess != null) onSuccess();

                if (this.onSuccess != null)
                {
                    var tgUserSubsAndDeliveries = new TGUserSubsAndDeliveries(storeController.GetUserSubsAndDeliveries());
                    this.onSuccess(tgUserSubsAndDeliveries);
                }
            }, ex =>
            {
                if (onFail != null) onFail(ex);
                if (this.onFail != null)
                {
                    this.onFail(ex);
                }
            });
        }

        public void SetValue(StoreController value)
        {
            storeController = value;
        }

        /// <summary>
        /// Reports the error to the caller's callback only.
        /// </summary>
        public void Failure(Exception exception)
        {
            if (onFail != null) onFail(exception);
        }
    }
}
