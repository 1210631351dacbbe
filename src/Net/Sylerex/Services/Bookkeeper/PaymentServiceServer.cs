/*
 * Base class for writing a PaymentService server. It acts as its own dispatcher target, so a
 * subclass overrides only the service methods it supports and can then receive requests directly
 * through Dispatch.
 */
using System;
using System.Collections.Generic;
using IRT;

using Net.Sylerex.Services.Bookkeeper;
namespace  Net.Sylerex.Services.Bookkeeper {
public abstract class PaymentServiceServer<C, D> : PaymentServiceDispatcher<C, D>, IPaymentServiceServer<C>
{
    public PaymentServiceServer(IRT.Marshaller.IMarshaller<D> marshaller) : base(marshaller, null)
    {
        // The base constructor call cannot take this, so null is passed there and the field is set
        // here instead.
        this.server = this;
    }

    /// <summary>
    /// Each default returns null, and Dispatch hands that null to the marshaller as the result of
    /// any method the subclass did not override.
    /// </summary>
    public virtual Net.Sylerex.Services.Bookkeeper.PaymentService.OutValidate Validate(C ctx, Payment payment)
    {
        return null;
    }

    public virtual Net.Sylerex.Services.Bookkeeper.PaymentService.OutPurchase Purchase(C ctx, Payment payment, BucketID targetBucket, Nullable<int> timeOffset)
    {
        return null;
    }

    public virtual Net.Sylerex.Services.Bookkeeper.PaymentService.OutPurchaseAndDispose PurchaseAndDispose(C ctx, Payment payment, bool disposeAll, List<ItemUnit> itemsToDispose, BucketID targetBucket, Nullable<int> timeOffset)
    {
        return null;
    }

    public virtual Net.Sylerex.Services.Bookkeeper.PaymentService.OutGetPurchases GetPurchases(C ctx, Net.Sylerex.Services.Shared.OffsetLimit iterator)
    {
        return null;
    }

    public virtual Net.Sylerex.Services.Bookkeeper.PaymentService.OutMigrate Migrate(C ctx, List<Payment> payments)
    {
        return null;
    }
}

} // package net.sylerex.services.bookkeeper
