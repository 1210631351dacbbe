/*
 * Server-side entry point for PaymentService calls. Dispatch takes a method name and a marshalled
 * request, unmarshals the matching input message, calls the corresponding server method with the
 * caller's context, and marshals that method's result back. The dispatcher never inspects data of
 * type D itself; only the marshaller does. The service name and the method list tell the
 * surrounding runtime which requests this dispatcher accepts.
 */
using System;
using IRT;

using Net.Sylerex.Services.Bookkeeper;
namespace  Net.Sylerex.Services.Bookkeeper {
public class PaymentServiceDispatcher<C, D> : IRT.IServiceDispatcher<C, D>
{
    /// <summary>
    /// Must list exactly the names handled by the switch in Dispatch. GetSupportedMethods returns
    /// this array itself, the same object for every instance.
    /// </summary>
    private static readonly string[] methods = new string[] { "validate", "purchase", "purchaseAndDispose", "getPurchases", "migrate" };

    protected IRT.Marshaller.IMarshaller<D> marshaller;
    /// <summary>
    /// Protected so that a subclass can point it at itself after construction, as the abstract
    /// server does.
    /// </summary>
    protected IPaymentServiceServer<C> server;

    public PaymentServiceDispatcher(IRT.Marshaller.IMarshaller<D> marshaller, IPaymentServiceServer<C> server)
    {
        this.marshaller = marshaller;
        this.server = server;
    }

    public string GetSupportedService() {
        return "PaymentService";
    }

    public string[] GetSupportedMethods() {
        return PaymentServiceDispatcher<C, D>.methods;
    }

    public D Dispatch(C ctx, string method, D data)
    {
        switch (method)
        {
            case "validate": {
                var _in = marshaller.Unmarshal<Net.Sylerex.Services.Bookkeeper.PaymentService.InValidate>(data);
                return marshaller.Marshal<Net.Sylerex.Services.Bookkeeper.PaymentService.OutValidate>(server.Validate(ctx, _in.Payment));
            }

            case "purchase": {
                var _in = marshaller.Unmarshal<Net.Sylerex.Services.Bookkeeper.PaymentService.InPurchase>(data);
                return marshaller.Marshal<Net.Sylerex.Services.Bookkeeper.PaymentService.OutPurchase>(server.Purchase(ctx, _in.Payment, _in.TargetBucket, _in.TimeOffset));
            }

            case "purchaseAndDispose": {
                var _in = marshaller.Unmarshal<Net.Sylerex.Services.Bookkeeper.PaymentService.InPurchaseAndDispose>(data);
                return marshaller.Marshal<Net.Sylerex.Services.Bookkeeper.PaymentService.OutPurchaseAndDispose>(server.PurchaseAndDispose(ctx, _in.Payment, _in.DisposeAll, _in.ItemsToDispose, _in.TargetBucket, _in.TimeOffset));
            }

            case "getPurchases": {
                var _in = marshaller.Unmarshal<Net.Sylerex.Services.Bookkeeper.PaymentService.InGetPurchases>(data);
                return marshaller.Marshal<Net.Sylerex.Services.Bookkeeper.PaymentService.OutGetPurchases>(server.GetPurchases(ctx, _in.Iterator));
            }

            case "migrate": {
                var _in = marshaller.Unmarshal<Net.Sylerex.Services.Bookkeeper.PaymentService.InMigrate>(data);
                return marshaller.Marshal<Net.Sylerex.Services.Bookkeeper.PaymentService.OutMigrate>(server.Migrate(ctx, _in.Payments));
            }

            // Any name not in the switch, including one that differs only in letter case, ends
            // here with a DispatcherException.
            default: {
                throw new DispatcherException(String.Format("Method {0} is not supported by PaymentServiceDispatcher.", method));
            }
        }
    }
}

} // package net.sylerex.services.bookkeeper
