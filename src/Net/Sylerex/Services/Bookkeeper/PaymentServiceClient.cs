/*
 * Client proxy for the remote PaymentService. Each call packs its arguments into the matching
 * input message, names the service and method as strings, and hands that message, the caller's
 * callbacks and an optional context to the current transport. No call returns a result; outcomes
 * arrive through onSuccess, onFailure or onAny as the transport invokes them. The transport is
 * given at construction and can be replaced later with SetHTTPTransport, which affects only calls
 * made after the swap. The non-generic subclass fixes the context type to the base transport
 * context interface.
 */
using System;
using System.Collections.Generic;
using IRT;

using Net.Sylerex.Services.Bookkeeper;
namespace  Net.Sylerex.Services.Bookkeeper {
/// <summary>
/// The class constraint on C is what lets ctx default to null in every call, and a null context is
/// passed to the transport unchanged.
/// </summary>
public class PaymentServiceClientGeneric<C> :  IPaymentServiceClient<C> where C : class, IRT.Transport.Client.IClientTransportContext
{
    public PaymentServiceClientGeneric(IRT.Transport.Client.IClientTransport<C> t)
    {
        Transport = t;
    }

    public IRT.Transport.Client.IClientTransport<C> Transport
	{
		get;  
		private set; 
	}

    /// <summary>
    /// Replaces the current transport with a new HTTP one for the endpoint: blocking selects the
    /// synchronous implementation, otherwise the asynchronous one, and both receive the same
    /// marshaller and timeout. The previous transport object is no longer referenced by this
    /// client.
    /// </summary>
    public void SetHTTPTransport(string endpoint, IRT.Marshaller.IJsonMarshaller marshaller, bool blocking = false, int timeout = 60) {
        if(blocking) {
            Transport = new IRT.Transport.Client.SyncHttpTransportGeneric<C>(endpoint, marshaller, timeout);
        } else {
            Transport = new IRT.Transport.Client.AsyncHttpTransportGeneric<C>(endpoint, marshaller, timeout);
        }
    }

    public void Validate(Payment payment, Action<Net.Sylerex.Services.Bookkeeper.PaymentService.OutValidate> onSuccess, Action<Exception> onFailure, Action onAny = null, C ctx = null) {
        var _in = new Net.Sylerex.Services.Bookkeeper.PaymentService.InValidate(payment);
        // The strings "PaymentService" and "validate" must match the service name and method names
        // the server's dispatcher reports and switches on, or the dispatcher rejects the call as
        // unsupported.
        Transport.Send<Net.Sylerex.Services.Bookkeeper.PaymentService.InValidate, Net.Sylerex.Services.Bookkeeper.PaymentService.OutValidate>("PaymentService", "validate", _in, new IRT.Transport.Client.ClientTransportCallback<Net.Sylerex.Services.Bookkeeper.PaymentService.OutValidate>(onSuccess, onFailure, onAny), ctx);
    }

    /// <summary>
    /// timeOffset may be null; it is forwarded as is inside the input message, together with the
    /// payment and target bucket.
    /// </summary>
    public void Purchase(Payment payment, BucketID targetBucket, Nullable<int> timeOffset, Action<Net.Sylerex.Services.Bookkeeper.PaymentService.OutPurchase> onSuccess, Action<Exception> onFailure, Action onAny = null, C ctx = null) {
        var _in = new Net.Sylerex.Services.Bookkeeper.PaymentService.InPurchase(payment, targetBucket, timeOffset);
        Transport.Send<Net.Sylerex.Services.Bookkeeper.PaymentService.InPurchase, Net.Sylerex.Services.Bookkeeper.PaymentService.OutPurchase>("PaymentService", "purchase", _in, new IRT.Transport.Client.ClientTransportCallback<Net.Sylerex.Services.Bookkeeper.PaymentService.OutPurchase>(onSuccess, onFailure, onAny), ctx);
    }

    /// <summary>
    /// disposeAll and itemsToDispose both travel to the server, and how they combine is decided
    /// there, not in this method.
    /// </summary>
    public void PurchaseAndDispose(Payment payment, bool disposeAll, List<ItemUnit> itemsToDispose, BucketID targetBucket, Nullable<int> timeOffset, Action<Net.Sylerex.Services.Bookkeeper.PaymentService.OutPurchaseAndDispose> onSuccess, Action<Exception> onFailure, Action onAny = null, C ctx = null) {
        var _in = new Net.Sylerex.Services.Bookkeeper.PaymentService.InPurchaseAndDispose(payment, disposeAll, itemsToDispose, targetBucket, timeOffset);
        Transport.Send<Net.Sylerex.Services.Bookkeeper.PaymentService.InPurchaseAndDispose, Net.Sylerex.Services.Bookkeeper.PaymentService.OutPurchaseAndDispose>("PaymentService", "purchaseAndDispose", _in, new IRT.Transport.Client.ClientTransportCallback<Net.Sylerex.Services.Bookkeeper.PaymentService.OutPurchaseAndDispose>(onSuccess, onFailure, onAny), ctx);
    }

    /// <summary>
    /// The OffsetLimit iterator is forwarded untouched; this client keeps no paging state between
    /// calls.
    /// </summary>
    public void GetPurchases(Net.Sylerex.Services.Shared.OffsetLimit iterator, Action<Net.Sylerex.Services.Bookkeeper.PaymentService.OutGetPurchases> onSuccess, Action<Exception> onFailure, Action onAny = null, C ctx = null) {
        var _in = new Net.Sylerex.Services.Bookkeeper.PaymentService.InGetPurchases(iterator);
        Transport.Send<Net.Sylerex.Services.Bookkeeper.PaymentService.InGetPurchases, Net.Sylerex.Services.Bookkeeper.PaymentService.OutGetPurchases>("PaymentService", "getPurchases", _in, new IRT.Transport.Client.ClientTransportCallback<Net.Sylerex.Services.Bookkeeper.PaymentService.OutGetPurchases>(onSuccess, onFailure, onAny), ctx);
    }

    /// <summary>
    /// The whole list of payments goes in one message and one call.
    /// </summary>
    public void Migrate(List<Payment> payments, Action<Net.Sylerex.Services.Bookkeeper.PaymentService.OutMigrate> onSuccess, Action<Exception> onFailure, Action onAny = null, C ctx = null) {
        var _in = new Net.Sylerex.Services.Bookkeeper.PaymentService.InMigrate(payments);
        Transport.Send<Net.Sylerex.Services.Bookkeeper.PaymentService.InMigrate, Net.Sylerex.Services.Bookkeeper.PaymentService.OutMigrate>("PaymentService", "migrate", _in, new IRT.Transport.Client.ClientTransportCallback<Net.Sylerex.Services.Bookkeeper.PaymentService.OutMigrate>(onSuccess, onFailure, onAny), ctx);
    }
}

/// <summary>
/// Convenience form for callers that need no custom context type.
/// </summary>
public class PaymentServiceClient: PaymentServiceClientGeneric<IRT.Transport.Client.IClientTransportContext>
{
    public PaymentServiceClient(IRT.Transport.Client.IClientTransport<IRT.Transport.Client.IClientTransportContext> t) : base(t) {}
}

} // package net.sylerex.services.bookkeeper
