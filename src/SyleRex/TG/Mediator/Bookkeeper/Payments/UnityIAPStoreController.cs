/*
 * Wraps Unity IAP as the IStoreListener that the purchasing system calls back. InitializeStore
 * picks a ConfigurationBuilder for Apple, Amazon or Google Play, registers each distinct
 * store-specific id as a consumable product and starts UnityPurchasing.Initialize. OnInitialized
 * or OnInitializeFailed later ends the pending state and runs the saved callbacks. Purchase allows
 * one purchase at a time: it saves the caller's callbacks and sets isPurchasingNow, and
 * ProcessPurchase or OnPurchaseFailed clear the flag when the store answers. A purchase the store
 * reports while none is in flight is raised through UnprocessedPurchaseFound instead.
 */
using System;
using System.Collections.Generic;
using Net.Sylerex.Services.Bookkeeper;
using SyleRex.TG.Core;
using SyleRex.TG.Mediator.Bookkeeper.Payments;
using UnityEngine.Purchasing;

namespace SyleRex.TG.Mediator.Bookkeeper.Payments
{
	public class UnityIAPStoreController: IStoreListener
	{
		/// <summary>
		/// OnInitializeFailed converts Unity's InitializationFailureReason by casting, so these
		/// values have to keep the numbers of Unity's matching members. InitializeStore raises
		/// StoreNotKnown itself for a store with no builder.
		/// </summary>
		public enum StoreInitializationFailureReason
		{
			PurchasingUnavailable = 0,
			NoProductsAvailable = 1,
			AppNotKnown = 2,
			StoreNotKnown = 3
		}

		private IStoreController storeController;
		private IExtensionProvider storeExtensionProvider;
		
		/// <summary>
		/// Set just before UnityPurchasing.Initialize and cleared by either Unity callback. A
		/// second InitializeStore call made while waiting returns and drops its callbacks.
		/// </summary>
		private bool IsPendingInitialization = false;

		protected Action<IStoreController, IExtensionProvider> onStoreInitialized;
		protected Action<StoreInitializationFailureReason> onStoreInitializeFailed;
		
		protected Action<PurchaseEventArgs> onSuccessPurchase;
		protected Action<Exception> onFailPurchase;
		private bool isPurchasingNow;

		public UnityIAPStoreController() {	}

		public event Action<PurchaseEventArgs> UnprocessedPurchaseFound;

		public bool IsInitialized => storeController != null && storeExtensionProvider != null;


		public virtual void InitializeStore(Store store, Dictionary<Guid, PackageContainer> packages, Action<IStoreController, IExtensionProvider> onSuccess = null, Action<StoreInitializationFailureReason> onFail = null)
		{
			// An initialized store answers synchronously with the cached controller and
			// extensions, so repeated calls do not start Unity IAP again.
			if (IsInitialized)
			{
				StoreDebug.Log("UnityIAPStoreController:: store already initialized");
				onSuccess?.Invoke(storeController, storeExtensionProvider);
				return;
			}

			if (IsPendingInitialization)
			{
				StoreDebug.Log("UnityIAPStoreController:: store is pending to be initialized");
				return;
			}

			// The failure callback is stored before validation so that the null-packages and
			// unknown-store checks below report through it. The success callback is stored only
			// once initialization will really start.
			onStoreInitializeFailed = onFail;
			
			if (packages == null)
			{
				StoreDebug.LogError("UnityIAPStoreController:: packages is null");
				onStoreInitializeFailed?.Invoke(StoreInitializationFailureReason.NoProductsAvailable);
				return;
			}

			var builder = GetBuilder(store);
			if (builder == null)
			{
				StoreDebug.LogError($"{typeof(UnityIAPStoreController).Name}:: builder is null. Possibly unsupported store");
				onStoreInitializeFailed?.Invoke(StoreInitializationFailureReason.StoreNotKnown);
				return;
			}

			IsPendingInitialization = true;

			AddProductsToBuilder(builder, store, packages);
			onStoreInitialized = onSuccess;
			
			UnityPurchasing.Initialize(this, builder);
		}

		private ConfigurationBuilder GetBuilder(Store store)
		{
			ConfigurationBuilder builder = null;
			switch (store)
			{
				case Store.AppStore:
					StoreDebug.Log("UnityIAPStoreController:: Init Apple App Store");
					builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance(AppStore.AppleAppStore));
					break;
				case Store.AmazonMarketplace:
					StoreDebug.Log("UnityIAPStoreController:: Init Amazon App Store");
					builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance(AppStore.AmazonAppStore));
					break;
				case Store.GooglePlay:
					StoreDebug.Log("UnityIAPStoreController:: Init Google Play Store");
					builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance(AppStore.GooglePlay));
					break;
				default:
					// Any other Store value yields a null builder, which InitializeStore reports
					// as StoreNotKnown.
					StoreDebug.LogError($"{typeof(UnityIAPStoreController).Name}{store}:: unsupported store");
					break;
			}

			return builder;
		}

		private void AddProductsToBuilder(ConfigurationBuilder builder, Store currentStore, Dictionary<Guid, PackageContainer> packages)
		{
			if (packages == null)
			{
				StoreDebug.LogWarning($"{typeof(UnityIAPStoreController).Name}:: packages is null in AddProductsToBuilder method");
				return;
			}
			
			// Deduplicates by StoreSpecificId, so two packages sharing one id register a single
			// product, and a purchase for either package buys that product.
			var supportedProducts = new HashSet<string>();
			// Reached only after GetBuilder succeeded, so currentStore is one of the three handled
			// stores and ToNativeStoreName does not throw from here.
			var nativeStoreName = ToNativeStoreName(currentStore);
			foreach (var package in packages)
			{
				if (supportedProducts.Add(package.Value.StoreSpecificId))
				{
					// Every product is registered as Consumable, with the id mapped under the
					// native store name, so the same id string is what Purchase later looks up.
					builder.AddProduct(package.Value.StoreSpecificId, ProductType.Consumable, new IDs {{ package.Value.StoreSpecificId, nativeStoreName }});
				}
			}
		}

		private string ToNativeStoreName(Store currentStore)
		{
			switch (currentStore)
			{
				case Store.AppStore:
					return "AppleAppStore";
				case Store.GooglePlay:
					return "GooglePlay";
				case Store.AmazonMarketplace:
					return "AmazonApps";
				default:
					throw new ArgumentOutOfRangeException(nameof(currentStore), currentStore, null);
			}
		}

		public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
		{
			StoreDebug.Log("UnityIAPStoreController:: initialization success.");
			IsPendingInitialization = false;
            
			// Storing both objects is what makes IsInitialized true.
			storeController = controller;
			storeExtensionProvider = extensions;
			onStoreInitialized?.Invoke(controller, extensions);
		}

		public void OnInitializeFailed(InitializationFailureReason error)
		{
			StoreDebug.Log("UnityIAPStoreController:: failed initialization " + error);
			IsPendingInitialization = false;
			onStoreInitializeFailed?.Invoke((StoreInitializationFailureReason)error);
		}

		public virtual void Purchase(string packageStoreSpecificId, Action<PurchaseEventArgs> onSuccess = null, Action<Exception> onFail = null)
		{
			// A null id throws here instead of being reported through onFail.
			if (packageStoreSpecificId == null)
			{
				throw new ArgumentNullException(nameof(packageStoreSpecificId));
			}

			// Checked before initialization and product lookup, so any second call during a
			// purchase fails with ExistingPurchasePending, whatever its product.
			if (isPurchasingNow)
			{
				onFail?.Invoke(new TGPaymentFailException(TGPaymentFailException.ReasonEnum.ExistingPurchasePending, packageStoreSpecificId));
				return;
			}

			if (!IsInitialized)
			{
				StoreDebug.LogWarning("UnityIAPStoreController:: Can't purchase id {0} because uninitialized store", packageStoreSpecificId);
				onFail?.Invoke(new TGPaymentFailException(TGPaymentFailException.ReasonEnum.StoreNotInited, packageStoreSpecificId));
				return;
			}

			var product = storeController.products.WithID(packageStoreSpecificId);
			// A product Unity IAP does not know, or one not marked available to purchase, fails
			// with ProductUnavailable.
			if (product is null || !product.availableToPurchase)
			{
				StoreDebug.LogWarning("UnityIAPStoreController:: Can't find package with id \"{0}\"", packageStoreSpecificId);
				onFail?.Invoke(new TGPaymentFailException(TGPaymentFailException.ReasonEnum.ProductUnavailable, packageStoreSpecificId));
				return;
			}
			
			// Callbacks are saved and the flag is set before InitiatePurchase, because the store
			// answers later through ProcessPurchase or OnPurchaseFailed.
			onSuccessPurchase = onSuccess;
			onFailPurchase = onFail;
			isPurchasingNow = true;
			storeController.InitiatePurchase(product);
		}

		/// <summary>
		/// Called every time the store detects an unprocessed in-app purchase
		/// </summary>
		public virtual PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs purchaseEventArgs)
		{
			// With no purchase in flight, for example a transaction the store delivers again after
			// a restart, the event is raised and the purchase is still completed.
			// UnprocessedPurchaseFound handlers are the only place it gets processed.
			if (!isPurchasingNow)
			{
				StoreDebug.Log("UnityIAPStoreController:: Purchase of product \"{0}\" was interrupted. Trying to restore and verify product...", purchaseEventArgs.purchasedProduct.definition.storeSpecificId);

				UnprocessedPurchaseFound?.Invoke(purchaseEventArgs);
				return PurchaseProcessingResult.Complete;
			}
			
			StoreDebug.Log("UnityIAPStoreController:: Purchase of product \"{0}\" was completed.", purchaseEventArgs.purchasedProduct.definition.storeSpecificId);
			// The success callback runs before the callbacks and flag are cleared, so a Purchase
			// started from inside it is still refused as ExistingPurchasePending.
			onSuccessPurchase?.Invoke(purchaseEventArgs);
			onSuccessPurchase = null;
			onFailPurchase = null;
			isPurchasingNow = false;

			// Returning Complete tells Unity IAP the transaction is finished. Verification happens
			// only afterwards, inside the success callback.
			return PurchaseProcessingResult.Complete;
		}

		public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
		{
			// A null product gives an empty id in both the log line and the exception.
			var id = product is null ? string.Empty : product.definition.storeSpecificId;
			StoreDebug.Log("UnityIAPStoreController:: Purchase failed: {0} {1}", id, failureReason.ToString());
			
			var paymentFailReason = PaymentFailReasonMapper.Map(failureReason);
			// The stored callbacks are not cleared here; the next Purchase overwrites them.
			onFailPurchase?.Invoke(new TGPaymentFailException(paymentFailReason, id));
			isPurchasingNow = false;
		}
	}
}
