/*
 * Turns a Unity IAP purchase event into a PaymentValidationResult for the store chosen at
 * construction. Google Play and App Store receipts are first checked with CrossPlatformValidator
 * and then converted by PaymentsConverter. Amazon receipts are converted without that check.
 * Receipt security failures become InvalidReceipt, conversion failures become Unknown, and stores
 * other than these three become UnsupportedPlatform. In each of these cases the caller gets a
 * result instead of an exception.
 */
using SyleRex.TG.Core;
using SyleRex.TG.Core.Utils;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Security;
using SyleRex.TG.Mediator.Payments;
using System;
using Net.Sylerex.Services.Bookkeeper;

namespace SyleRex.TG.Mediator.Bookkeeper.Payments
{
	public class PaymentsValidator : IPaymentsValidator
	{
		private readonly Store currentStore;
		private readonly Guid appId;

		public PaymentsValidator(Store currentStore, Guid appId)
		{
			this.currentStore = currentStore;
			this.appId = appId;
		}

		private static string appIdentifier;
		/// <summary>
		/// Application.identifier is read once and cached in a static field shared by all
		/// instances. It is the bundle identifier that CrossPlatformValidator matches receipts
		/// against.
		/// </summary>
		private static string AppIdentifier => appIdentifier ?? (appIdentifier = Application.identifier);

		public virtual PaymentValidationResult VerifyPurchase(PurchaseEventArgs purchaseEvent, Guid packageId, int priceInCents)
		{
			try
			{
				// The full raw receipt goes to the store debug log before any check runs.
				StoreDebug.Log($"PaymentsValidator:: Purchase raw receipt: {purchaseEvent.purchasedProduct.receipt}");

				switch (currentStore)
				{
					case Store.AmazonMarketplace:
						return VerifyAmazon(purchaseEvent, packageId, priceInCents);
					case Store.AppStore:
						return VerifyAppStore(purchaseEvent, packageId, priceInCents);
					case Store.GooglePlay:
						return VerifyGoogle(purchaseEvent, packageId, priceInCents);
					default:
						return new PaymentValidationResult(null, new TGPaymentFailException(TGPaymentFailException.ReasonEnum.UnsupportedPlatform, purchaseEvent.purchasedProduct.definition.id));
				}
			}
			catch (IAPSecurityException e)
			{
				// This catches security failures that Validate throws inside VerifyGoogle or
				// VerifyAppStore, since Validate sits outside their own try blocks. Other
				// exception types from Validate are not caught here.
				BookkeeperDebug.LogWarning($"PaymentsValidator:: Invalid receipt. {e.Message}");
				return new PaymentValidationResult(null, new TGPaymentFailException(TGPaymentFailException.ReasonEnum.InvalidReceipt, purchaseEvent.purchasedProduct.definition.id));
			}
		}

		private PaymentValidationResult VerifyGoogle(PurchaseEventArgs purchaseEvent, Guid packageId, int priceInCents)
		{
			var validator = new CrossPlatformValidator(GooglePlayTangle.Data(), AppleTangle.Data(), AppIdentifier);
			// Validate throws IAPSecurityException for a bad receipt, and that exception leaves
			// this method to be handled in VerifyPurchase.
			var validPurchaseResult = validator.Validate(purchaseEvent.purchasedProduct.receipt);
			
			try
			{
				// Any converter exception, such as a receipt count other than one, maps to Unknown
				// rather than InvalidReceipt.
				var googlePayment = PaymentsConverter.ToGooglePayment(validPurchaseResult, purchaseEvent.purchasedProduct, appId, priceInCents, packageId);
				return new PaymentValidationResult(googlePayment);
			}
			catch (Exception e)
			{
				StoreDebug.LogError($"PaymentsValidator:: Exception during creating model of GooglePlay payment: {e.Message}");
				return new PaymentValidationResult(null, new TGPaymentFailException(TGPaymentFailException.ReasonEnum.Unknown, purchaseEvent.purchasedProduct.definition.id));
			}
		}

		private PaymentValidationResult VerifyAppStore(PurchaseEventArgs purchaseEvent, Guid packageId, int priceInCents)
		{
			var validator = new CrossPlatformValidator(GooglePlayTangle.Data(), AppleTangle.Data(), AppIdentifier);
			// As in VerifyGoogle, a validation failure propagates to VerifyPurchase.
			// ToApplePayment then uses only the first returned receipt.
			var validPurchaseResult = validator.Validate(purchaseEvent.purchasedProduct.receipt);
			
			try
			{
				var applePayment = PaymentsConverter.ToApplePayment(validPurchaseResult, purchaseEvent.purchasedProduct, appId, priceInCents, packageId);
				return new PaymentValidationResult(applePayment);
			}
			catch (Exception e)
			{
				StoreDebug.LogError($"PaymentsValidator:: Exception during creating model of AppStore payment: {e.Message}");
				return new PaymentValidationResult(null, new TGPaymentFailException(TGPaymentFailException.ReasonEnum.Unknown, purchaseEvent.purchasedProduct.definition.id));
			}
		}

		private PaymentValidationResult VerifyAmazon(PurchaseEventArgs purchaseEvent, Guid packageId, int priceInCents)
		{
			try
			{
				// Amazon receipts are not checked by CrossPlatformValidator; only the converter's
				// structural checks apply.
				var amazonPayment = PaymentsConverter.ToAmazonPayment(purchaseEvent.purchasedProduct, appId, priceInCents, packageId);
				return new PaymentValidationResult(amazonPayment);
			}
			catch (Exception e)
			{
				StoreDebug.LogError($"PaymentsValidator:: Exception during creating model of Amazon payment: {e.Message}");
				return new PaymentValidationResult(null, new TGPaymentFailException(TGPaymentFailException.ReasonEnum.Unknown, purchaseEvent.purchasedProduct.definition.id));
			}
		}
	}
}
