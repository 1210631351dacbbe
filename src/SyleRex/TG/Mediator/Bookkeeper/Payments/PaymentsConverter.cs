/*
 * Builds the bookkeeper's payment models from store data. Two overloads turn legacy records into
 * NakedPayment, and three methods turn a Unity IAP Product plus its receipts into Amazon, Google
 * or Apple payments. Every model gets a PaymentID built from a transaction id and the app id. The
 * store-specific methods use the caller's priceInCents as Amount rather than a receipt value.
 * Unexpected input is reported by throwing, which PaymentsValidator turns into a failed result.
 */
using System;
using System.Collections.Generic;
using SyleRex.TG.Core.Model.Responses.Vault;
using SyleRex.TG.Core.Utils;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Security;
using SyleRex.TG.Mediator.Payments;
using SyleRex.TG.Core;
using Net.Sylerex.Services.Bookkeeper;
using Newtonsoft.Json.Linq;

namespace SyleRex.TG.Mediator.Bookkeeper.Payments
{
	public static class PaymentsConverter
	{
		/// <summary>
		/// The provider-specific block is read from Meta. The package is always built from
		/// Guid.Empty, so no concrete package is linked.
		/// </summary>
		public static NakedPayment ConvertLegacyPaymentToNaked(string paymentId, PaymentServerModel payment, Guid appId)
		{
			var nakedPayment = new NakedPayment
			{
				Package = new PackageID(Guid.Empty, appId),
				Id = new PaymentID(paymentId, appId)
			};

			JToken token;
			
			switch (payment.Provider)
			{
				case "apple":
					token = payment.Meta["apple.data"];
					break;
				case "google":
					token = payment.Meta["google.data"];
					break;
				case "amazon":
					token = payment.Meta["amazon.data"];
					break;
				default:
					// Only the apple, google and amazon providers are accepted; any other string
					// throws.
					throw new ArgumentOutOfRangeException();
			}
			
			// The amount is in major units and is converted to cents. Rounding absorbs
			// floating-point error: 0.29 * 100 gives 28.999999999999996, which rounds to 29, where
			// a cast alone would give 28.
			nakedPayment.Amount = (int)Math.Round(token["amount"].Value<double>() * 100);
			nakedPayment.Currency = token["currency"].Value<string>();
			nakedPayment.At = token["purchaseDate"].Value<DateTime>().ToLocalTime();

			return nakedPayment;
		}

		public static NakedPayment ConvertLegacyPaymentToNaked(TGSimplePayment payment, Guid appId)
		{
			var nakedPayment = new NakedPayment
			{
				Id = new PaymentID(payment.TransactionId, appId),
				Amount = payment.Amount,
				Currency = payment.Currency
			};

			// A missing date leaves At at its default value instead of throwing.
			if (payment.DateTime != null)
			{
				nakedPayment.At = payment.DateTime.Value.ToLocalTime();
			}

			nakedPayment.Package = new PackageID(Guid.Empty, appId);
			return nakedPayment;
		}

		public static AmazonPayment ToAmazonPayment(Product product, Guid appId, int priceInCents, Guid packageId)
		{
			// The Unity receipt is a JSON wrapper. An Amazon receipt needs a Store value
			// containing "Amazon" and a Payload, which is itself JSON text holding userId,
			// isSandbox and receiptId.
			var receiptJson = JObject.Parse(product.receipt).ToObject<Dictionary<string, object>>();
			if (receiptJson.ContainsKey("Store") && receiptJson["Store"].ToString().Contains("Amazon") && receiptJson.ContainsKey("Payload"))
			{
				var payloadJson = JObject.Parse(receiptJson["Payload"].ToString()).ToObject<Dictionary<string, object>>();
				if (payloadJson != null)
				{
					// TransactionID and ReceiptID both come from receiptId. At is the current
					// reliable clock time rather than a date taken from the receipt.
					var payment = new AmazonPayment
					{
						Id = new PaymentID(product.transactionID, appId),
						Amount = priceInCents,
						UserID = payloadJson["userId"].ToString(),
						Sandbox = bool.Parse(payloadJson["isSandbox"].ToString()),
						TransactionID = payloadJson["receiptId"].ToString(),
						At = IndependentClock.ReliableNow,
						Currency = product.metadata.isoCurrencyCode,
						ProductID = product.definition.id,
						Package = new PackageID(packageId, appId),
						ReceiptID = payloadJson["receiptId"].ToString()
					};
					return payment;
				}

				StoreDebug.LogWarning("PaymentsController:: Amazon receipt payload is null!");
				throw new Exception("Amazon receipt payload is null.");
			}

			StoreDebug.LogWarning("PaymentsController:: Wrong Amazon receipt data!");
			throw new Exception("Wrong Amazon receipt data.");
		}

		public static GooglePayment ToGooglePayment(IPurchaseReceipt[] purchasedProductReceipt, Product product, Guid appId,
			int priceInCents, Guid packageId)
		{
			// Exactly one receipt is accepted; an empty array or one with two or more receipts
			// throws.
			if (purchasedProductReceipt.Length != 1)
			{
				throw new Exception("PurchasedProductReceipt list is empty or has more than 1 receipt");
			}

			// The single receipt must be a GooglePlayReceipt; any other receipt type makes this
			// throw.
			if (!(purchasedProductReceipt[0] is GooglePlayReceipt receipt))
			{
				throw new Exception("Recipe is null");
			}

			return new GooglePayment
			{
				Id = new PaymentID(product.transactionID, appId),
				Amount = priceInCents,
				Currency = product.metadata.isoCurrencyCode,
				PackageName = receipt.packageName,
				At = receipt.purchaseDate.ToLocalTime(),
				PurchaseState = receipt.purchaseState.ToString(),
				TransactionID = receipt.transactionID,
				PurchaseToken = receipt.purchaseToken,
				ProductID = receipt.productID,
				Package = new PackageID(packageId, appId)
			};
		}

		public static ApplePayment ToApplePayment(IPurchaseReceipt[] purchasedProductReceipt, Product product, Guid appId,
			int priceInCents, Guid packageId)
		{
			// Only the first receipt is examined. If it is an Apple in-app receipt, a payment is
			// returned; any other type throws, so later receipts are never reached.
			foreach (var receipt in purchasedProductReceipt)
			{
				if (receipt is AppleInAppPurchaseReceipt appReceipt)
				{
					var payment = new ApplePayment
					{
						Id = new PaymentID(product.transactionID, appId),
						Amount = priceInCents,
						Currency = product.metadata.isoCurrencyCode,
						CancellationDate = appReceipt.cancellationDate,
						OriginalPurchaseDate = appReceipt.originalPurchaseDate,
						OriginalTransactionIdentifier = appReceipt.originalTransactionIdentifier,
						At = appReceipt.purchaseDate.ToLocalTime(),
						Quantity = appReceipt.quantity,
						SubscriptionExpirationDate = appReceipt.subscriptionExpirationDate,
						TransactionID = appReceipt.transactionID,
						ProductID = appReceipt.productID,
						Package = new PackageID(packageId, appId)
					};
					
					
					// The raw Payload string from the Unity receipt wrapper is attached when
					// present. Without it, the payment is still returned.
					var receiptJson = JObject.Parse(product.receipt).ToObject<Dictionary<string, object>>();
					if (receiptJson != null && receiptJson.ContainsKey("Payload"))
					{
						payment.Payload = receiptJson["Payload"].ToString();
						StoreDebug.Log("PaymentsController:: Base64 payload extracted from receipt.");
					}

					return payment;
				}

				throw new Exception("Recipe is null");
			}

			// This line is reached only for an empty array.
			throw new Exception("PurchasedProductReceipt list is empty");
		}
	}
}
