/*
 * Base class for queued purchase requests. It holds the payment, the bucket and the result
 * callbacks, and reports to the bookkeeper queue that it is serializable, force-executed and not
 * fail-fast. When it is queued, it records the payment with the store controller. The controller
 * must be injected through SetValue before the request is queued, because OnAddedToQueue calls it.
 * Subclasses supply the actual Process call.
 */
using System;
using SyleRex.TG.Mediator.Bookkeeper;
using SyleRex.TG.Mediator.Bookkeeper.Payments;
using Net.Sylerex.Services.Bookkeeper;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace SyleRex.TG.Mediator.Bookkeeper.Payments
{
    public abstract class BasePurchaseRequest : BookkeeperQueueRequestProcessable<PurchaseResponse>, ISetable<StoreController>
    {
        public Payment Payment;
        public BucketID BucketId;

        [JsonIgnore]
        public Action OnSuccess;

        [JsonIgnore]
        public Action<Exception> OnFail;

        protected StoreController storeController;
        private SessionOfRequestCreation sessionOfRequestCreation;

        protected BasePurchaseRequest(Payment payment, BucketID bucketId, Action onSuccess, Action<Exception> onFail)
        {
            Payment = payment;
            BucketId = bucketId;
            OnSuccess = onSuccess;
            OnFail = onFail;
        }

        public void SetSessionOfRequestCreation(SessionOfRequestCreation sessionOfRequestCreation)
        {
            this.sessionOfRequestCreation = sessionOfRequestCreation;
        }
        public SessionOfRequestCreation GetSessionOfRequestCreation()
        {
            return sessionOfRequestCreation;
        }

        public override bool IsSerializable()
        {
            return true;
        }

        public override bool IsForceExecute()
        {
            return true;
        }

        public override bool IsFailFast()
        {
            return false;
        }

        public override bool OnAddedToQueue()
        {
            // This runs at enqueue time, before any processing, so the payment is in the
            // controller's local list even if processing later fails. If storeController is still
            // null, this line throws.
            storeController.AddPaymentToLocalList(Payment);
            return true;
        }

        public void SetValue(StoreController value)
        {
            storeController = value;
        }

        public override void Process(IBookkeeperVisitor visitor)
        {
            visitor.Visit(this);
        }
    }
}
