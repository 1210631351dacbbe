/*
 * Checks a Unity purchase against the expected package and its price in cents.
 */
using System;
using UnityEngine.Purchasing;

namespace SyleRex.TG.Mediator.Bookkeeper.Payments
{
    public interface IPaymentsValidator
    {
        PaymentValidationResult VerifyPurchase(PurchaseEventArgs purchaseEvent, Guid packageId, int priceInCents);
    }
}
