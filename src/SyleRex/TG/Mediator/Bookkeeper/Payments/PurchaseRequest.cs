/*
 * Queued purchase request: processing passes its payment and bucket id to the store controller and
 * forwards the purchase response or error; the data and callbacks live in BasePurchaseRequest.
 */
using System;
using Net.Sylerex.Services.Bookkeeper;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Security;
using static Net.Sylerex.Services.Bookkeeper.PaymentService;

namespace SyleRex.TG.Mediator.Bookkeeper.Payments
{
    [JsonConverter(typeof(PurchaseSerializer))]
    public class PurchaseRequest : BasePurchaseRequest
    {
        public PurchaseRequest(Payment payment, BucketID bucketId, Action onSuccess, Action<Exception> onFail) : base(
            payment, bucketId, onSuccess, onFail)
        {
        }

        public override void Process(Action<PurchaseResponse> onSuccess, Action<Exception> onFail)
        {
            storeController.ProcessPurchaseRequest(Payment, BucketId, onSuccess, onFail);
        }
    }
}
