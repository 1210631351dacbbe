/*
 * Translates a Unity IAP purchase failure reason into the matching TGPaymentFailException reason,
 * so callers deal with a single set of reasons.
 */
using SyleRex.TG.Core;
using UnityEngine;
using UnityEngine.Purchasing;

namespace SyleRex.TG.Mediator.Bookkeeper.Payments
{
	public static class PaymentFailReasonMapper
	{
		public static TGPaymentFailException.ReasonEnum Map(PurchaseFailureReason reason)
		{
			switch (reason)
			{
				// Each listed case keeps the same member name on both sides of the mapping.
				case PurchaseFailureReason.PurchasingUnavailable:
					return TGPaymentFailException.ReasonEnum.PurchasingUnavailable;
				case PurchaseFailureReason.ExistingPurchasePending:
					return TGPaymentFailException.ReasonEnum.ExistingPurchasePending;
				case PurchaseFailureReason.ProductUnavailable:
					return TGPaymentFailException.ReasonEnum.ProductUnavailable;
				case PurchaseFailureReason.SignatureInvalid:
					return TGPaymentFailException.ReasonEnum.SignatureInvalid;
				case PurchaseFailureReason.UserCancelled:
					return TGPaymentFailException.ReasonEnum.UserCancelled;
				case PurchaseFailureReason.PaymentDeclined:
					return TGPaymentFailException.ReasonEnum.PaymentDeclined;
				case PurchaseFailureReason.DuplicateTransaction:
					return TGPaymentFailException.ReasonEnum.DuplicateTransaction;
				// Any reason not listed above, such as PurchaseFailureReason.Unknown, maps to
				// Unknown instead of throwing, so every input value gets a result.
				default:
					return TGPaymentFailException.ReasonEnum.Unknown;
			}
		}
	}
}
