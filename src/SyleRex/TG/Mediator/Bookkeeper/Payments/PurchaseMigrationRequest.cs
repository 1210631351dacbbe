/*
 * Bookkeeper queue request that migrates a list of payments through the store controller. SetValue
 * must supply the store controller before the queue calls OnAddedToQueue or Process. When
 * enqueued, the payments are recorded locally at once; processing later sends them and reports
 * success without using the response. The request is persisted, neither forced nor fail-fast, and
 * is written by PurchaseMigrationSerializer.
 */
using System;
using System.Collections.Generic;
using Net.Sylerex.Services.Bookkeeper;
using Newtonsoft.Json;
using static Net.Sylerex.Services.Bookkeeper.PaymentService;

namespace SyleRex.TG.Mediator.Bookkeeper.Payments
{
    [JsonConverter(typeof(PurchaseMigrationSerializer))]
    public class PurchaseMigrationRequest : BookkeeperQueueRequestProcessable, ISetable<StoreController>
    {
        private StoreController storeController;
        public List<Payment> Payments = new List<Payment>();

        /// <summary>
        /// Leaves Payments as an empty list.
        /// </summary>
        public PurchaseMigrationRequest()
        {
        }

        public PurchaseMigrationRequest(List<Payment> payments)
        {
            Payments = payments;
        }


        public override void Process(Action onSuccess, Action<Exception> onFail)
        {
            storeController.ProcessMigrateRequest(Payments, r => { onSuccess(); },
                onFail);
        }

        public override bool IsSerializable()
        {
            return true;
        }

        public override bool IsForceExecute()
        {
            return false;
        }

        public override bool IsFailFast()
        {
            return false;
        }

        public override bool OnAddedToQueue()
        {
            storeController.AddLocalPayments(Payments);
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
