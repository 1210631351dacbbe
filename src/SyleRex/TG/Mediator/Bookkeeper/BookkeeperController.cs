/*
 * Runs a persistent, one-at-a-time queue of inventory, coupon, store and profile requests against
 * the bookkeeper server, and exposes the inventory, coupon and store mediator calls that feed it.
 * Public calls wrap their arguments in a request and pass it to AddQueueRequest. AddQueueRequest
 * orders the request, saves the queue and dispatches it through request.Process(this), which calls
 * back into one of the Visit overloads. Each Visit either removes the finished request and moves
 * on, or hands the error to HandleRequestException, which keeps the request for a delayed retry or
 * drops it. State.RequestsQueue and queueState are shared by all of these steps. Requests stay
 * queued until StartProcessing is called, except fail-fast ones, which fail at once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Net.Sylerex.Services.Bookkeeper;
using SyleRex.TG.Core.Model.Responses.Vault;
using SyleRex.TG.Core.Stateful;
using SyleRex.TG.Core.Model.Responses;
using SyleRex.TG.General.Traits;
using SyleRex.TG.Mediator.Analytics;
using SyleRex.TG.Mediator.Controller;
using IRT.Transport;
using SyleRex.TG.Mediator.Bookkeeper.Coupons;
using SyleRex.TG.Mediator.Bookkeeper.Coupons.Controllers;
using SyleRex.TG.Mediator.Bookkeeper.Coupons.Requests;
using SyleRex.TG.Mediator.Bookkeeper.Inventory;
using SyleRex.TG.Mediator.Bookkeeper.Payments;
using SyleRex.TG.Mediator.Utils;
using UnityEngine.Purchasing;
using SyleRex.TG.Core;

namespace SyleRex.TG.Mediator.Bookkeeper
{
	/// <summary>
	/// Public mediator methods only build queue requests or delegate to sub-controllers. The Visit
	/// methods run the server call for each request type and decide what happens to the queue
	/// afterwards.
	/// </summary>
	public class BookkeeperController : ControllerWithSaveCoroutine<BookkeeperState>, IBookkeeperVisitor,
		IBookkeeperQueue, IInventoryMediator, ICouponsMediator, IStoreMediator
	{
		/// <summary>
		/// Unstarted lasts until StartProcessing. ReadyForNext lets the default branch of
		/// ProcessQueueRequest dispatch at once. ProcessingRequest makes new requests wait behind
		/// the one in flight. WaitingNextAttempt means a retry of ProcessNext is pending on
		/// queueWaiter.
		/// </summary>
		private enum QueueState
		{
			Unstarted = 0,
			ReadyForNext,
			ProcessingRequest,
			WaitingNextAttempt
		}

		/// <summary>
		/// Starts as Unstarted, the zero value of the enum.
		/// </summary>
		private QueueState queueState;
		private readonly InventoryController inventoryController;
		private readonly CouponsController couponsController;
		private readonly StoreController storeController;
		private readonly UnprocessedPurchaseStorage unprocessedPurchaseStorage;
		/// <summary>
		/// Used only by ProcessUnhandledPurchase to report a package bought in an earlier session
		/// whose caller never got a success callback.
		/// </summary>
		private readonly SafeApiMethodExecutor<TGUnprocessedPurchaseInfo> unprocessedPaymentInfoDelegate;
		private readonly OctopusStoreController octopusStoreController;
		/// <summary>
		/// Assigned by LoadModifier. It is called with the live queue after a request fails for a
		/// reason that is not retried. A true result means the queue changed and must be saved.
		/// </summary>
		private BookkeeperQueueModifierOnRequestFail queueModifierOnFail;
		private readonly UserProfileController userProfile;
		/// <summary>
		/// Schedules ProcessNext after a retryable failure. Each successful request resets it, and
		/// force-execute requests can cut the wait short through ForceExecute.
		/// </summary>
		readonly DefferedCall queueWaiter = new DefferedCall(false, new float[] { 5, 10, 30 });
		/// <summary>
		/// Reschedules the profile and full-payments loads after they fail; reset when a load
		/// succeeds.
		/// </summary>
		readonly DefferedCall initialUserProfileCall = new DefferedCall(false);
		/// <summary>
		/// Reschedules InitialLoadPackages after a failure; reset when packages arrive.
		/// </summary>
		readonly DefferedCall initialPackageCall = new DefferedCall(false);
		
		public IPackageGetter PackageGetter
		{
			get { return octopusStoreController; }
		}

		/// <summary>
		/// Order matters here. The saved queue is loaded first. All sub-controllers are built next,
		/// and only then are the restored requests wired to them. The migration handler is
		/// subscribed before Migrate so that migrated payments become queue requests. The fail
		/// modifier is chosen last.
		/// </summary>
		public BookkeeperController(
			StatefulBookkeeperClient client,
			TraitsController traitsController,
			SystemAnalyticsController systemAnalyticsController) : base(
			TGFilesPaths.User.BookkeeperQueue,
			true,
			true,
			new ClassDependency(typeof(TGInventory)),
			new ClassDependency(typeof(TGCoupons)),
			new ClassDependency(typeof(TGPayments)))
		{
			// Restores the saved BookkeeperState, with a fresh state as the default. The restored
			// requests hold no controller references until ActualizeQueueRequestDependencies runs.
			Load(new BookkeeperState(), true);

			// Each MeasureStart/MeasureEnd pair with the same label times one construction step.
			MeasureController.MeasureStart("UserProfileController()");
			userProfile = new UserProfileController(client.UserProfile);
			MeasureController.MeasureEnd("UserProfileController()");
			MeasureController.MeasureStart("UnprocessedPurchaseStorage()");
			unprocessedPurchaseStorage = new UnprocessedPurchaseStorage();
			MeasureController.MeasureEnd("UnprocessedPurchaseStorage()");

			unprocessedPaymentInfoDelegate =
				new SafeApiMethodExecutor<TGUnprocessedPurchaseInfo>(typeof(TGPayments),
					"RaiseUnprocessedPaymentComplete");

			MeasureController.MeasureStart("PaymentsController()");

			// GetQueue gives the payments controller read access to the live queue, not a copy.
			var paymentsController = new PaymentsController(
				client.Payments, traitsController, GetQueue);

			MeasureController.MeasureEnd("PaymentsController()");
			MeasureController.MeasureStart("OctopusStoreController()");

			octopusStoreController = new OctopusStoreController(client.Packages);
			MeasureController.MeasureEnd("OctopusStoreController()");
			MeasureController.MeasureStart("SubscriptionsController()");

			var subscriptionsController = new SubscriptionsController(client.Subscription);
			MeasureController.MeasureEnd("SubscriptionsController()");
			MeasureController.MeasureStart("PaymentsValidator()");

			var paymentsValidator = new PaymentsValidator(
				settings.Services.Store.GetCurrentStore(),
				settings.AppId);

			MeasureController.MeasureEnd("PaymentsValidator()");
			MeasureController.MeasureStart("UnityIAPStoreController()");

			var storePurchaseController = new UnityIAPStoreController();

			MeasureController.MeasureEnd("UnityIAPStoreController()");

			// Subscribed before StoreController is built, so purchases the store reports as
			// unfinished reach OnUnprocessedPurchaseFound.
			storePurchaseController.UnprocessedPurchaseFound += OnUnprocessedPurchaseFound;
			MeasureController.MeasureStart("StoreController()");

			storeController = new StoreController(octopusStoreController, subscriptionsController,
				storePurchaseController, paymentsController, paymentsValidator,
				systemAnalyticsController);
			MeasureController.MeasureEnd("StoreController()");
			MeasureController.MeasureStart("InventoryController()");

			// Passing this lets the inventory controller reach the mediator, and GetPackageById
			// lets it resolve packages from the package store.
			inventoryController =
				new InventoryController(client.Inventory, this, octopusStoreController.GetPackageById);

			MeasureController.MeasureEnd("InventoryController()");

			paymentsController.OnPaymentMigration += OnPaymentMigration;
			// Any payments reported by the migration arrive in OnPaymentMigration and are queued
			// before processing has started.
			paymentsController.Migrate();
			MeasureController.MeasureStart("CouponsController()");

			couponsController = new CouponsController(client.Coupons);
			MeasureController.MeasureEnd("CouponsController()");
			MeasureController.MeasureStart("ActualizeQueueRequestDependencies()");

			// Must run after every controller above exists, because each restored request is
			// handed one of them.
			ActualizeQueueRequestDependencies();
			MeasureController.MeasureEnd("ActualizeQueueRequestDependencies()");
			MeasureController.MeasureStart("LoadModifier()");

			LoadModifier();
			MeasureController.MeasureEnd("LoadModifier()");
		}

		public bool IsStoreInitialized()
		{
			return storeController.IsInitialized;
		}

		/// <summary>
		/// A null bucketId yields a null BucketID. The session flag decides whether a later success
		/// also goes through ProcessUnhandledPurchase: only requests not marked CurrentSession do.
		/// </summary>
		void CreatePurchaseRequest(Payment payment, string bucketId, bool purchasedInThisSession, Action onSuccess = null, Action<System.Exception> onFail = null)
		{
			var bucket = bucketId == null ? null : new BucketID(settings.AppId, UserId, bucketId);
			var purchaseRequest = new PurchaseRequest(payment, bucket, onSuccess, onFail);
			purchaseRequest.SetSessionOfRequestCreation(purchasedInThisSession ? SessionOfRequestCreation.CurrentSession
				: SessionOfRequestCreation.PreviousSession);
			AddQueueRequest(purchaseRequest);
		}
		
		/// <summary>
		/// Same as CreatePurchaseRequest, but carries the dispose-all flag and the list of items to
		/// dispose in the same server call.
		/// </summary>
		void CreatePurchaseAndDisposeRequest(Payment payment, string bucketId, bool disposeAll, 
			List<ItemUnit> disposeItems, bool purchasedInThisSession, Action onSuccess = null, Action<System.Exception> onFail = null)
		{
			var bucket = bucketId == null ? null : new BucketID(settings.AppId, UserId, bucketId);
			var request = new PurchaseAndDisposeRequest(payment, bucket, disposeAll, disposeItems, onSuccess, onFail);
			request.SetSessionOfRequestCreation(purchasedInThisSession ? SessionOfRequestCreation.CurrentSession
				: SessionOfRequestCreation.PreviousSession);
			AddQueueRequest(request);
		}

		/// <summary>
		/// Splits the list into requests of at most 25 payments, taking chunks from the end and
		/// shrinking the caller's list. Example: 60 payments give a request for indices 35–59, then
		/// one for 10–34, then the remaining list of 10 itself. An empty list queues nothing.
		/// </summary>
		void OnPaymentMigration(List<Payment> payments)
		{
			while (payments.Count > 0)
			{
				if (payments.Count > 25)
				{
					var index = payments.Count - 25;
					var migrationChunk = payments.GetRange(index, 25);
					payments.RemoveRange(index, 25);
					AddQueueRequest(new PurchaseMigrationRequest(migrationChunk));
				}
				else
				{
					// The final chunk is the passed list itself, so nothing further may change it.
					AddQueueRequest(new PurchaseMigrationRequest(payments));
					break;
				}
			}
		}

		/// <summary>
		/// Re-injects controller references into every request restored from disk.
		/// </summary>
		void ActualizeQueueRequestDependencies()
		{
			for (var i = 0; i < State.RequestsQueue.Count; i++)
			{
				ActualizeRequestDependencies(State.RequestsQueue[i]);
			}
		}

		/// <summary>
		/// A custom modifier is wrapped so that an exception is logged and counted as "queue not
		/// modified" instead of breaking the failure path.
		/// </summary>
		void LoadModifier()
		{
			var customModifier = TGApi.CustomBookkeeperQueueModifierOnRequestFail;
			if (customModifier != null)
			{
				queueModifierOnFail = (failedRequest, queue) =>
				{
					try
					{
						return customModifier(failedRequest, queue);
					}
					catch (Exception e)
					{
						BookkeeperDebug.LogError("BookkeeperController:: Custom bookkeeper queue modifier has an error! {0}", e.Message);
						return false;
					}
				};
			}
			else
			{
				queueModifierOnFail = DefaultQueueModifierOnRequestFail;
			}
		}

		static Predicate<BookkeeperQueueRequestBase> doo;

		/// <summary>
		/// Acts only when a dispose, drop-bucket or trade request failed. It then removes every
		/// grant, dispose, trade and drop-bucket request still queued. Example: after a failed
		/// dispose, [Grant, Purchase, Trade] becomes [Purchase] and true is returned. Any other
		/// failed type leaves the queue alone and returns false.
		/// </summary>
		bool DefaultQueueModifierOnRequestFail(BookkeeperQueueRequestBase failedRequest,
			List<BookkeeperQueueRequestBase> queue)
		{
			if (failedRequest is DisposeItemsRequest || failedRequest is DropBucketRequest || failedRequest is TradeRequest)
			{
				var modified = false;
				// Walks backwards so RemoveAt does not shift entries that have not been checked
				// yet.
				for (var i = queue.Count - 1; i >= 0; i--)
				{
					var request = queue[i];
					if (request is GrantItemsRequest || request is DisposeItemsRequest || request is TradeRequest || request is DropBucketRequest)
					{
						queue.RemoveAt(i);
						modified = true;
					}
				}

				return modified;
			}

			return false;
		}

		/// <summary>
		/// Checks the interfaces in a fixed order and sets only the first match, so a request
		/// implementing several of them receives only one reference. Requests implementing none are
		/// left unchanged.
		/// </summary>
		void ActualizeRequestDependencies(BookkeeperQueueRequestBase request)
		{
			if (request is ISetable<InventoryController>)
			{
				((ISetable<InventoryController>)request).SetValue(inventoryController);
			}
			else if (request is ISetable<StoreController>)
			{
				((ISetable<StoreController>)request).SetValue(storeController);
			}
			else if (request is ISetable<CouponsController>)
			{
				((ISetable<CouponsController>)request).SetValue(couponsController);
			}
			else if (request is ISetable<BookkeeperController>)
			{
				((ISetable<BookkeeperController>)request).SetValue(this);
			}
		}

		/// <summary>
		/// Asks only for purchases beyond those already verified locally; see
		/// InternalInitialLoadProfile.
		/// </summary>
		public void InitialLoadUserProfile(Action onSuccess, Action onFirstFail)
		{
			InternalInitialLoadProfile(false, onSuccess, onFirstFail);
		}

		/// <summary>
		/// Loads from purchase index 0 and replaces inventory, coupons, subscriptions and the whole
		/// payment list. It has no retry; a failure goes straight to onFail.
		/// </summary>
		public void ProcessRetrieveFullUserProfile(Action onSuccess, Action<Exception> onFail)
		{
			userProfile.RetrieveFullUserProfile(0, profile =>
			{
				inventoryController.SetServerInventory(profile.Inventory, InventoryUpdateEventMode.RaiseIfChanged);
				couponsController.SetServerCoupons(profile.Coupons);
				storeController.SetSubsAndDeliveriesForPackage(profile.SubsAndDeliveries);
				storeController.SetServerPayments(profile.Purchases.Payments);
				onSuccess?.Invoke();
			}, onFail);
		}

		/// <summary>
		/// With loadAllPurchases false, the server is asked for purchases starting at the local
		/// verified count. For example, 12 verified payments means a start index of 12. On failure,
		/// onFirstFail runs once and the retry passes null, so repeated failures do not report
		/// again.
		/// </summary>
		void InternalInitialLoadProfile(bool loadAllPurchases, Action onSuccess, Action onFirstFail)
		{
			var existedPurchasesStartIndex = loadAllPurchases ? 0 : storeController.GetVerifiedPaymentsCount();
			userProfile.RetrieveFullUserProfile(existedPurchasesStartIndex, profile =>
			{
				initialUserProfileCall.Reset();
				inventoryController.SetServerInventory(profile.Inventory, InventoryUpdateEventMode.RaiseIfChanged);
				couponsController.SetServerCoupons(profile.Coupons);
				storeController.SetSubsAndDeliveriesForPackage(profile.SubsAndDeliveries);
				// When only new purchases were fetched, they are appended only if the store
				// controller's check on them passes. Otherwise the whole purchase history is
				// downloaded again.
				var paymentsAreSynced = loadAllPurchases ||
										storeController.AllVerifiedServerPaymentsPaymentsAreNotExisted(profile.Purchases.Payments);
				if (paymentsAreSynced)
				{
					if (loadAllPurchases)
					{
						storeController.SetServerPayments(profile.Purchases.Payments);
					}
					else
					{
						storeController.AddServerPayments(profile.Purchases.Payments);
					}

					onSuccess?.Invoke();
				}
				else
				{
					BookkeeperDebug.LogWarning("BookkeeperController:: Payment list are desynchronized. Redownloading all purchases history...");
					LoadAllPayments(onSuccess, onFirstFail);
				}
			},
			ex =>
			{
				onFirstFail?.Invoke();
				initialUserProfileCall.Call(() => InternalInitialLoadProfile(loadAllPurchases, onSuccess, null));
			});
		}
		
		/// <summary>
		/// Follows the same retry pattern and shares initialUserProfileCall, so a later successful
		/// load resets the same retry.
		/// </summary>
		void LoadAllPayments(Action onSuccess, Action onFirstFail)
		{
			storeController.RetrieveAllPurchases(payments =>
			{
				initialUserProfileCall.Reset();
				onSuccess?.Invoke();
			}, ex =>
			{
				onFirstFail?.Invoke();
				initialUserProfileCall.Call(() => LoadAllPayments(onSuccess, null));
			});
		}

		/// <summary>
		/// A TransportMarshallingException is logged and reported as success, so startup continues
		/// without the packages. Any other error calls onFirstFail once and then retries.
		/// </summary>
		public void InitialLoadPackages(Action onSuccess, Action onFirstFail)
		{
			storeController.RetrievePackages(inventory =>
			{
				initialPackageCall.Reset();
				onSuccess?.Invoke();
			}, ex =>
			{
				if (ex is TransportMarshallingException)
				{
					BookkeeperDebug.LogWarning(
						$"BookkeeperController:: Downloaded packages are incompatible with current client. Unmarshalling failed with exception: {ex.Message}");
					onSuccess?.Invoke();
				}
				else
				{
					onFirstFail?.Invoke();
					initialPackageCall.Call(() => InitialLoadPackages(onSuccess, null));
				}
			});
		}

		/// <summary>
		/// Can run only once. Later calls log an error and change nothing. It immediately
		/// dispatches whatever was restored or queued before start.
		/// </summary>
		public void StartProcessing()
		{
			if (queueState != QueueState.Unstarted)
			{
				BookkeeperDebug.LogError("BookkeeperController:: Queue already started.");
				return;
			}

			queueState = QueueState.ReadyForNext;
			ProcessNext();
		}

		public IEnumerable<BookkeeperQueueRequestBase> GetQueue()
		{
			return State.RequestsQueue;
		}

		/// <summary>
		/// OnAddedToQueue can reject a request, in which case it is neither queued nor saved. A
		/// force-execute request goes in front of the first entry that is not itself force-execute
		/// and unprocessed. Example: [F1, A, F2] becomes [F1, new, A, F2]. If the queue is empty or
		/// every entry matches, the request is appended.
		/// </summary>
		public void AddQueueRequest(BookkeeperQueueRequestBase request)
		{
			ActualizeRequestDependencies(request);
			if (!request.OnAddedToQueue())
			{
				return;
			}

			// The flag set here stays until HandleRequestException clears it after the first
			// failure.
			request.SetAsUnprocessed(true);
			if (request.IsForceExecute())
			{
				var fillIn = false;
				for (var i = 0; i < State.RequestsQueue.Count; i++)
				{
					var forceAlreadyInQueue = State.RequestsQueue[i];
					if (forceAlreadyInQueue.IsForceExecute() && forceAlreadyInQueue.IsNeverProcessed())
					{
						continue;
					}

					fillIn = true;
					State.RequestsQueue.Insert(i, request);
					break;
				}

				if (!fillIn)
				{
					State.RequestsQueue.Add(request);
				}
			}
			else
			{
				State.RequestsQueue.Add(request);
			}

			// Only serializable requests trigger a save, so the others live only in memory.
			if (request.IsSerializable())
			{
				Save();
			}

			// Dispatches only when the queue state allows it; otherwise the request waits for
			// ProcessNext.
			ProcessQueueRequest(request);
		}

		/// <summary>
		/// Before StartProcessing, fail-fast requests fail with UserDataNotSyncedException and are
		/// removed, while the rest wait. During a pending retry, a new force-execute request fires
		/// the waiter early, and ProcessNext then picks it first. The default branch, reached from
		/// ReadyForNext, marks the request busy and dispatches it.
		/// </summary>
		void ProcessQueueRequest(BookkeeperQueueRequestBase request)
		{
			switch (queueState)
			{
				case QueueState.Unstarted:
					if (request.IsFailFast())
					{
						if (request is IFailableRequest failable)
						{
							failable.Failure(new UserDataNotSyncedException());
						}

						RemoveRequestFromQueue(request);
					}

					break;
				case QueueState.ProcessingRequest:
					// INFO: Wait end of current processing.
					break;
				case QueueState.WaitingNextAttempt:
					// INFO: Force request skip waiting deferred call.
					if (request.IsForceExecute() && request.IsNeverProcessed())
					{
						const string MESSAGE_FORMAT = "BookkeeperController:: Request \"{0}\" is force executable. Skip waiting of deferred call.";
						FlowDebug.Log(MESSAGE_FORMAT, request.GetType().Name);
						queueWaiter.ForceExecute();
					}

					break;
				default:
					queueState = QueueState.ProcessingRequest;
					request.SetAsProcessing(true);
					request.Process(this);
					break;
			}
		}

		#region Visitor

		/// <summary>
		/// Handles generic requests: success removes the request and moves on, failure goes through
		/// the shared retry-or-drop logic.
		/// </summary>
		public void Visit(BookkeeperQueueRequestProcessable request)
		{
			request.Process(() => RemovePreviousAndProcessNext(request), ex => HandleRequestException(ex, request));
		}

		/// <summary>
		/// On success, the server inventory is applied without raising an event, the subscriptions
		/// are added, and the caller is told once. On a retried failure, a request that had not
		/// failed before is applied to local inventory and reported as successful, while it stays
		/// queued. On a dropped failure, the caller gets OnFail the first time; otherwise local
		/// inventory is re-synced.
		/// </summary>
		public void Visit(BasePurchaseRequest request)
		{
			request.Process(purchaseResponse =>
			{
				inventoryController.SetServerInventory(purchaseResponse.Inventory,
					InventoryUpdateEventMode.NonRaise);
				storeController.AddSubsAndDeliveries(purchaseResponse.SubsAndDeliveries);
				if (request.IsNeverProcessed())
				{
					HandleSuccessForNeverProcessedPurchaseRequest(request);
				}

				RemovePreviousAndProcessNext(request);
			}, ex =>
			{
				// Must be read before HandleRequestException, which clears the flag it depends on.
				var requestWasNeverProcessed = request.IsNeverProcessed();
				var forceQueueContinue = HandleRequestException(ex, request);
				if (forceQueueContinue)
				{
					if (requestWasNeverProcessed)
					{
						// Requests whose session was never set skip the local apply but still get
						// the success callback.
						if (request.GetSessionOfRequestCreation() != default(SessionOfRequestCreation))
						{
							if (request is PurchaseAndDisposeRequest prAndDisposeRequest)
							{
								// With DisposeAll set, nothing is applied locally; the local
								// inventory waits for the server.
								if (!prAndDisposeRequest.DisposeAll)
								{
									inventoryController.ApplyPurchaseAndDisposeToLocal(prAndDisposeRequest.BucketId, request.Payment.Package,
										prAndDisposeRequest.DisposeItems);
								}
							}
							else 
							{
								inventoryController.ApplyPurchaseToLocal(request.BucketId, request.Payment.Package);
							}
						}
						HandleSuccessForNeverProcessedPurchaseRequest(request);
					}
				}
				else
				{
					if (requestWasNeverProcessed)
					{
						request.OnFail?.Invoke(ex);
						// Cleared so a later outcome for the same request cannot report a second
						// time.
						request.OnFail = null;
					}
					else
					{
						inventoryController.ActualizeLocalInventory(InventoryUpdateEventMode.RaiseAnyway);
					}
				}
			});
		}

		/// <summary>
		/// OnSuccess runs at most once because it is nulled after use. Purchases not made in this
		/// session are also announced through ProcessUnhandledPurchase.
		/// </summary>
		void HandleSuccessForNeverProcessedPurchaseRequest(BasePurchaseRequest request)
		{
			request.OnSuccess?.Invoke();
			request.OnSuccess = null;
			if (request.GetSessionOfRequestCreation() != SessionOfRequestCreation.CurrentSession)
			{
				ProcessUnhandledPurchase(request.Payment.Package.Id, request.BucketId?.Bucket);
			}
		}

		/// <summary>
		/// If the package id is unknown locally, it only logs a warning and nothing is raised.
		/// </summary>
		void ProcessUnhandledPurchase(Guid packageId, string bucketIdBucket)
		{
			var packageContainer = octopusStoreController.GetPackageById(packageId);
			if (packageContainer == null)
			{
				BookkeeperDebug.LogWarning("BookkeeperController:: ProcessUnhandledPurchase. Can't find package with id \"{0}\".", packageId.ToString());
				return;
			}
			
			BookkeeperDebug.Log("BookkeeperController:: ProcessUnhandledPurchase. Found valid package that was purchased in previous session but user callback was never raised.", packageId.ToString());
			var unprocessedPurchaseInfo = new TGUnprocessedPurchaseInfo(new TGPackage(packageContainer), bucketIdBucket);
			unprocessedPaymentInfoDelegate.Invoke(unprocessedPurchaseInfo);
		}

		/// <summary>
		/// The inventory event is raised even if nothing changed. OnFail runs when
		/// HandleRequestException returns false, either for a non-retried error or for a fail-fast
		/// request. Other retried failures stay queued without notice.
		/// </summary>
		public void Visit(CollectRequest collectible)
		{
			collectible.Process(inventory =>
			{
				inventoryController.SetServerInventory(inventory, InventoryUpdateEventMode.RaiseAnyway);
				collectible.OnSuccess?.Invoke(inventoryController.GetUserInventory());
				RemovePreviousAndProcessNext(collectible);
			},
			ex =>
			{
				if (!HandleRequestException(ex, collectible))
				{
					collectible.OnFail?.Invoke(ex);
				}
			});
		}

		/// <summary>
		/// HandleRequestException returning true means the request stays queued for retry, so the
		/// caller is not told.
		/// </summary>
		public void Visit(PurchaseCouponRequest couponRequest)
		{
			couponRequest.Process(response =>
			{
				inventoryController.SetServerInventory(response.Inventory, InventoryUpdateEventMode.RaiseAnyway);
				couponRequest.OnSuccess?.Invoke(couponsController.ToApiCoupon(response.Coupon));
				RemovePreviousAndProcessNext(couponRequest);
			}, ex =>
			{
				if (HandleRequestException(ex, couponRequest))
				{
					return;
				}

				couponRequest.OnFail?.Invoke(ex);
			});
		}

		/// <summary>
		/// Same outcome rules as CollectRequest; the caller receives the updated local inventory.
		/// </summary>
		public void Visit(ClaimCouponRequest claimCouponRequest)
		{
			claimCouponRequest.Process(result =>
			{
				inventoryController.SetServerInventory(result.Inventory, InventoryUpdateEventMode.RaiseAnyway);
				claimCouponRequest.OnSuccess?.Invoke(inventoryController.GetUserInventory());
				RemovePreviousAndProcessNext(claimCouponRequest);
			}, ex =>
			{
				if (!HandleRequestException(ex, claimCouponRequest))
				{
					claimCouponRequest.OnFail?.Invoke(ex);
				}
			});
		}

		#endregion

		/// <summary>
		/// Saves only for serializable requests, matching AddQueueRequest.
		/// </summary>
		void RemoveRequestFromQueue(BookkeeperQueueRequestBase request)
		{
			State.RequestsQueue.Remove(request);
			if (request.IsSerializable())
			{
				Save();
			}
		}

		/// <summary>
		/// Clears the unprocessed and processing flags first. CommonFailureBookkeeperException and
		/// TransportException take the retry path, whose result is returned. Any other error
		/// removes the request, applies the fail modifier, moves on and returns false.
		/// </summary>
		bool HandleRequestException(Exception ex, BookkeeperQueueRequestBase request)
		{
			request.SetAsUnprocessed(false);
			request.SetAsProcessing(false);
			if (ex is CommonFailureBookkeeperException ||
				ex is TransportException)
			{
				return OnFailRetry(request);
			}
			else
			{
				OnHandledFail(request);
				return false;
			}
		}

		/// <summary>
		/// The failed request is already out of the queue when the modifier sees it, so the
		/// modifier only affects the requests behind it.
		/// </summary>
		void OnHandledFail(BookkeeperQueueRequestBase request)
		{
			RemoveRequestFromQueue(request);
			if (queueModifierOnFail(request, State.RequestsQueue))
			{
				Save();
			}
			ProcessNext();
		}
		
		/// <summary>
		/// A fail-fast request is removed and false is returned; any other request keeps its
		/// position. If a force-execute, unprocessed request exists, it runs at once. Otherwise a
		/// non-empty queue waits for queueWaiter, and an empty one returns to ReadyForNext.
		/// </summary>
		bool OnFailRetry(BookkeeperQueueRequestBase request)
		{
			var needToContinue = true;
			if (request.IsFailFast())
			{
				RemoveRequestFromQueue(request);
				needToContinue = false;
			}

			var nextRequestForceProcessed = false;
			var forceNextRequest = GetForceExecuteNeverProcessedRequest();
			if (forceNextRequest != null)
			{
				const string MESSAGE_FORMAT = "BookkeeperController:: Next request" +
											  " \"{0}\" is force executable. Skip waiting of deferred call.";
				FlowDebug.Log(MESSAGE_FORMAT, forceNextRequest.GetType().Name);
				queueState = QueueState.ReadyForNext;
				ProcessQueueRequest(forceNextRequest);
				nextRequestForceProcessed = true;
			}

			if (!nextRequestForceProcessed)
			{
				if (State.RequestsQueue.Count > 0)
				{
					queueState = QueueState.WaitingNextAttempt;
					queueWaiter.Call(ProcessNext);
				}
				else
				{
					queueState = QueueState.ReadyForNext;
				}
			}

			return needToContinue;
		}

		void RemovePreviousAndProcessNext(BookkeeperQueueRequestBase previousRequest)
		{
			// Resetting the waiter drops any pending retry before the next request starts.
			queueWaiter.Reset();
			RemoveRequestFromQueue(previousRequest);
			ProcessNext();
		}

		/// <summary>
		/// Picks the first force-execute, unprocessed request, otherwise the head. Example: [A
		/// retried, F forced new] runs F first. An empty queue just leaves the state at
		/// ReadyForNext.
		/// </summary>
		void ProcessNext()
		{
			queueState = QueueState.ReadyForNext;
			if (State.RequestsQueue.Count > 0)
			{
				var requestToProcess = GetForceExecuteNeverProcessedRequest() ?? State.RequestsQueue[0];
				ProcessQueueRequest(requestToProcess);
			}
		}

		BookkeeperQueueRequestBase GetForceExecuteNeverProcessedRequest()
		{
			// Find returns the first match in queue order, or null.
			return State.RequestsQueue.Find(r => r.IsForceExecute() && r.IsNeverProcessed());
		}

		#region Server components

		public void VaultPaymentsMigration(Dictionary<string, PaymentServerModel> payments)
		{
			storeController.VaultPaymentsMigration(payments);
		}

		#endregion

		#region IInventoryMediator's members

		public int GetItemAmount(TGInventoryItem goodType, string bucket)
		{
			return inventoryController.GetItemAmount(goodType, bucket);
		}

		public TGUserInventory GetLocalApiInventory()
		{
			return inventoryController.GetUserInventory();
		}

		public void RetrieveInventory(Action<TGUserInventory> onSuccess, Action<Exception> onFail)
		{
			var request = new RetrieveInventoryRequest(onSuccess, onFail);
			AddQueueRequest(request);
		}

		public void SafeRetrieveFullUserProfile(Action onSuccess)
		{
			var request = new RetrieveUserProfileRequest(onSuccess);
			AddQueueRequest(request);
		}

		/// <summary>
		/// Grant, trade, dispose and drop-bucket requests carry no callbacks. Their outcome shows
		/// only in inventory state and through the fail modifier.
		/// </summary>
		public void GrantItems(IList<TGInventoryItemAmountPair> items, string bucketId)
		{
			var request = new GrantItemsRequest
			{
				Items = InventoryController.ConvertToInternalItems(items),
				Bucket = InventoryController.ConvertToBucketId(bucketId)
			};

			AddQueueRequest(request);
		}

		public void ExchangeItems(IList<TGInventoryItemAmountPair> grantItems, IList<TGInventoryItemAmountPair> disposeItems, string grantToBucket, string disposeFromBucket)
		{
			var request = new TradeRequest
			{
				GrantItems = InventoryController.ConvertToInternalItems(grantItems),
				DisposeItems = InventoryController.ConvertToInternalItems(disposeItems),
				FromBucket = InventoryController.ConvertToBucketId(disposeFromBucket),
				ToBucket = InventoryController.ConvertToBucketId(grantToBucket)
			};

			AddQueueRequest(request);
		}

		public void DisposeItems(IList<TGInventoryItemAmountPair> items, string bucketId)
		{
			var request = new DisposeItemsRequest
			{
				Bucket = InventoryController.ConvertToBucketId(bucketId),
				Items = InventoryController.ConvertToInternalItems(items)
			};

			AddQueueRequest(request);
		}

		public void DropBucket(string bucketId, bool fromDetached)
		{
			var request = new DropBucketRequest
			{
				BucketId = InventoryController.ConvertToBucketId(bucketId),
				FromDetached = fromDetached
			};

			AddQueueRequest(request);
		}

		#endregion

		#region ICouponsMediator's members

		public TGCouponsContainer GetApiCoupons()
		{
			return couponsController.GetApiCoupons();
		}

		public void Claim(string code, Action<TGUserInventory> onSuccess, Action<Exception> onFail, string targetBucket)
		{
			var claimCouponRequest = new ClaimCouponRequest(code, targetBucket, onSuccess, onFail);
			AddQueueRequest(claimCouponRequest);
		}

		public void Purchase(Guid couponTemplateId, List<Guid> recipients, string costBucket, Action<TGTargetedCoupon> onSuccess, Action<Exception> onFail)
		{
			var couponRequest = new PurchaseCouponRequest(couponTemplateId, recipients, costBucket) { OnSuccess = onSuccess, OnFail = onFail };
			AddQueueRequest(couponRequest);
		}

		public void RetrieveCoupons(Action<TGCouponsContainer> onSuccess, Action<Exception> onFail)
		{
			var request = new RetrieveCouponsRequest(onSuccess, onFail);
			AddQueueRequest(request);
		}

		#endregion

		#region IStoreMediator's members

		/// <summary>
		/// Replays a purchase recorded by Purchase or PurchaseAndDispose before the store call that
		/// was never marked processed. A missing record, an unknown package, a store id mismatch or
		/// a failed payment conversion each ends the attempt. Except for the missing record, each
		/// of these marks the record processed so it is not tried again. A restored purchase is
		/// queued as from a previous session.
		/// </summary>
		void OnUnprocessedPurchaseFound(PurchaseEventArgs args)
		{
			if (!unprocessedPurchaseStorage.UnprocessedPurchaseExists())
			{
				BookkeeperDebug.LogError("BookkeeperController:: OnUnprocessedPurchaseFound. Can't find unprocessed purchase for product \"{0}\".", args.purchasedProduct.definition.storeSpecificId);
				return;
			}

			var unprocessedPurchaseData = unprocessedPurchaseStorage.GetUnprocessedPurchaseInfo();
			var packageContainer = octopusStoreController.GetPackageById(unprocessedPurchaseData.PackageId);
			if (packageContainer == null)
			{
				BookkeeperDebug.LogError("BookkeeperController:: OnUnprocessedPurchaseFound. Can't find package with id \"{0}\" to restore purchase for product \"{1}\".", unprocessedPurchaseData.PackageId.ToString(), args.purchasedProduct.definition.storeSpecificId);
				unprocessedPurchaseStorage.MarkAsProcessed();
				return;
			}
			if (packageContainer.StoreSpecificId != args.purchasedProduct.definition.storeSpecificId)
			{
				BookkeeperDebug.LogError("BookkeeperController:: OnUnprocessedPurchaseFound. Stored unprocessed purchase package id (\"{0}\") is not equals to id from args.purchasedProduct.definition.storeSpecificId (\"{1}\").", packageContainer.StoreSpecificId, args.purchasedProduct.definition.storeSpecificId);
				unprocessedPurchaseStorage.MarkAsProcessed();
				return;
			}
			
			var validationResult = storeController.TryToConvertToPayment(args, packageContainer.Package);
			if (!validationResult.IsValid)
			{
				BookkeeperDebug.LogWarning("BookkeeperController:: OnUnprocessedPurchaseFound. Can't convert unprocessed payment arguments to payment for package with id \"{0}\".", packageContainer.StoreSpecificId);
				unprocessedPurchaseStorage.MarkAsProcessed();
				return;
			}
			
			BookkeeperDebug.Log("BookkeeperController:: OnUnprocessedPurchaseFound. Unprocessed purchase of package \"{0}\" was successfully restored and added to bookkeeper queue.", packageContainer.StoreSpecificId);
			unprocessedPurchaseStorage.MarkAsProcessed();
			storeController.SubmitPurchaseAnalyticsEvent(validationResult.Payment, packageContainer, unprocessedPurchaseData.AnalyticsData);
			if (unprocessedPurchaseData is UnprocessedPurchaseAndDispose unprocessedPurchaseAndDispose)
			{
				CreatePurchaseAndDisposeRequest(validationResult.Payment, unprocessedPurchaseAndDispose.BucketId, 
					unprocessedPurchaseAndDispose.DisposeAll, unprocessedPurchaseAndDispose.DisposeItems, 
					false);
			}
			else
			{
				CreatePurchaseRequest(validationResult.Payment, unprocessedPurchaseData.BucketId, false);
			}
		}

		public void InitStore(Action<TGStore> onSuccess, Action<Exception> onFail)
		{
			storeController.InitStore(onSuccess, onFail);
		}

		/// <summary>
		/// The purchase is recorded before the store call, so a purchase cut off before the
		/// callback can be restored by OnUnprocessedPurchaseFound. The caller's onSuccess runs only
		/// once the queued server request succeeds, or is treated as succeeded on its first retried
		/// failure.
		/// </summary>
		public void Purchase(Guid id, string bucketId, AnalyticsCustomVariables analyticsData, Action<PurchaseEventArgs> onSuccess, Action<Exception> onFail)
		{
			unprocessedPurchaseStorage.SetUnprocessedPurchase(id, bucketId, analyticsData);
			storeController.Purchase(id, analyticsData, (args, payment) =>
			{
				unprocessedPurchaseStorage.MarkAsProcessed();
				CreatePurchaseRequest(payment, bucketId, true, () => onSuccess?.Invoke(args), onFail);
			},
			onFail);
		}

		public void PurchaseAndDispose(Guid id, string bucketId, AnalyticsCustomVariables analyticsData, bool disposeAll, 
			List<TGInventoryItemAmountPair> disposeItems, Action<PurchaseEventArgs> onSuccess, Action<Exception> onFail)
		{
			// A null dispose list becomes empty. The same converted list is stored for restoring
			// and passed to the request.
			var items = disposeItems != null ? InventoryController.ConvertToInternalItems(disposeItems) : new List<ItemUnit>();
			unprocessedPurchaseStorage.SetUnprocessedPurchaseAndDispose(id, bucketId, analyticsData, disposeAll, 
				items);
			storeController.Purchase(id, analyticsData, (args, payment) =>
			{
				unprocessedPurchaseStorage.MarkAsProcessed();
				CreatePurchaseAndDisposeRequest(payment, bucketId, disposeAll, 
					items, true, () => onSuccess?.Invoke(args), onFail);
			},
			onFail);
		}

		public TGPayment[] GetUserPayments()
		{
			return storeController.GetUserPayments();
		}

		public TGStore GetStore()
		{
			return storeController.GetStore();
		}

		public void RetrievePackages(Action<StoreState> onSuccess, Action<Exception> onFail)
		{
			storeController.RetrievePackages(onSuccess, onFail);
		}

		public TGUserSubsAndDeliveries GetUserSubsAndDeliveries()
		{
			return new TGUserSubsAndDeliveries(storeController.GetUserSubsAndDeliveries());
		}

		public void RetrieveUserSubsAndDeliveries(Action<TGUserSubsAndDeliveries> onSuccess, Action<Exception> onFail)
		{
			var request = new RetrieveSubsAndDeliveriesRequest(onSuccess, onFail);
			AddQueueRequest(request);
		}

		public void Collect(Guid packageId, string bucketId, Action<TGUserInventory> onSuccess, Action<Exception> onFail)
		{
			// The package id is combined with the application id, and the bucket name is converted
			// the same way as for inventory calls.
			var request = new CollectRequest(new PackageID(packageId, settings.AppId), InventoryController.ConvertToBucketId(bucketId), onSuccess, onFail);
			AddQueueRequest(request);
		}
		
		#endregion
	}
}
