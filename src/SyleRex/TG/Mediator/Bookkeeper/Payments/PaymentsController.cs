/*
 * Keeps a saved set of server-verified payments and an in-memory local set, and publishes totals
 * computed from the local set as traits. The local set is rebuilt from the verified set plus the
 * purchase and migration requests still waiting in the bookkeeper queue; this happens on
 * construction and whenever the verified set is replaced. Single adds and removals change it in
 * place. Purchase and migration calls go through the payment service client. Their callbacks
 * either move the payment into the verified set and save, or drop it from the local set before
 * reporting to the caller. Legacy payments found on disk or in the vault are converted and passed
 * out through OnPaymentMigration rather than added here.
 */
namespace SyleRex.TG.Mediator.Bookkeeper.Payments
{
	using System;
	using System.Collections.Generic;
	using System.IO;

	using Net.Sylerex.Services.Bookkeeper;
	using Net.Sylerex.Services.Shared;

	using SyleRex.TG.Core;
	using SyleRex.TG.Core.Persistence;
	using SyleRex.TG.Core.Utils;
	using SyleRex.TG.Core.Model.Responses.Vault;

	using SyleRex.TG.General.Traits;
	using SyleRex.TG.Mediator.Controller;
	using SyleRex.TG.Mediator.Payments;
	using SyleRex.TG.Tools;

	using IRT.Transport;

	public class PaymentsController : ControllerWithSaveCoroutine<PaymentsState>, IMigratable
	{
		/// <summary>
		/// Raised with converted legacy payments whose ids are not yet in the local set, and only
		/// when at least one such payment was found. The controller does not add these payments to
		/// either set itself.
		/// </summary>
		public event Action<List<Payment>> OnPaymentMigration;

		private readonly TraitsController traitsController;
		/// <summary>
		/// Supplies the pending bookkeeper requests when the local set is rebuilt. It may be null,
		/// in which case the local set holds only verified payments.
		/// </summary>
		private readonly Func<IEnumerable<BookkeeperQueueRequestBase>> getRequestsQueue;
		private readonly PaymentServiceClient paymentService;
		
		/// <summary>
		/// Keyed by Id.Id. This is the set every trait is computed from. After a rebuild it holds
		/// all verified payments plus the queued ones that are not the current request.
		/// </summary>
		private readonly Dictionary<string, NakedPayment> localPayments = new Dictionary<string, NakedPayment>();

		/// <summary>
		/// Returns the saved state's dictionary itself. Changes made through it skip Save, the
		/// local set and the trait update.
		/// </summary>
		public Dictionary<string, NakedPayment> VerifiedServerPayments
		{
			get { return State.VerifiedPayments; }
		}

		/// <summary>
		/// Returns the live dictionary. Changes made through it are not reflected in the traits
		/// until the next recompute.
		/// </summary>
		public Dictionary<string, NakedPayment> LocalPayments
		{
			get { return localPayments; }
		}

		/// <summary>
		/// State has to be loaded before UpdateLocalPaymentsList runs, because the rebuild reads
		/// State.VerifiedPayments. The day-window traits depend on IndependentClock.ReliableUtcNow,
		/// so they are computed once now and again when server time first arrives.
		/// </summary>
		public PaymentsController(PaymentServiceClient paymentService,
                                  TraitsController traitsController,
                                  Func<IEnumerable<BookkeeperQueueRequestBase>> getRequestsQueue)
			: base(TGFilesPaths.User.Payments, true, false)
		{
			this.traitsController = traitsController;
			this.getRequestsQueue = getRequestsQueue;
			this.paymentService = paymentService;
			
			// A fresh PaymentsState is passed to Load as the default. The values it holds
			// afterwards depend on the base class.
			Load(new PaymentsState());
			UpdateLocalPaymentsList();

			// This is a one-shot subscription. OnFirstServerTimeUpdated removes itself before
			// recomputing.
			IndependentClock.ServerTimeUpdated += OnFirstServerTimeUpdated;
		}

		/// <summary>
		/// Clears the local set, then copies in the verified payments, then adds the payments
		/// carried by queued requests. A queued payment whose id is already verified is rejected by
		/// AddPaymentToLocalList with a warning, so it is not counted twice. Each add passes
		/// updateContexts false, and the traits are recomputed once at the end. Example: 3 verified
		/// payments plus a queued purchase with a new id plus a migration request with 2 new ids
		/// gives a PaymentCount trait of 6.
		/// </summary>
		private void UpdateLocalPaymentsList()
		{
			localPayments.Clear();

			foreach (var payment in State.VerifiedPayments)
			{
				localPayments.Add(payment.Key, payment.Value);
			}

			if (getRequestsQueue != null)
			{
				foreach (var queueRequest in getRequestsQueue())
				{
					// ignore current request, because payment will be added or removed by publish or fail callback
					if (queueRequest.IsCurrentRequest())
					{
						continue;
					}

					// Only these two request types carry payments. Any other queued request is
					// passed over.
					if (queueRequest is BasePurchaseRequest purchaseRequest)
					{
						AddPaymentToLocalList(purchaseRequest.Payment);
					}
					else if (queueRequest is PurchaseMigrationRequest purchaseMigrationRequest)
					{
						foreach (var payment in purchaseMigrationRequest.Payments)
						{
							AddPaymentToLocalList(payment);
						}
					}
				}
			}

			UpdatePaymentTraits();
		}

		/// <summary>
		/// Traits are recomputed only when an entry was actually removed and updateContexts is set.
		/// Removing an unknown id does nothing.
		/// </summary>
		private void RemovePaymentFromLocalList(string paymentId, bool updateContexts = false)
		{
			if (localPayments.Remove(paymentId))
			{
				if (updateContexts)
				{
					UpdatePaymentTraits();
				}
			}
		}

		/// <summary>
		/// The add results are combined with OR, so traits are recomputed once, and only if at
		/// least one payment was new. A list of only duplicates or nulls leaves the traits as they
		/// are.
		/// </summary>
		public void AddPaymentsToLocalList(List<Payment> payments)
		{
			bool addNewPayment = false;
			foreach (var payment in payments)
			{
				addNewPayment |= AddPaymentToLocalList(payment);
			}

			if (addNewPayment)
			{
				UpdatePaymentTraits();
			}
		}

		/// <summary>
		/// Returns true only when the payment was stored. A null payment or an id already present
		/// is logged and returns false without changing anything.
		/// </summary>
		public bool AddPaymentToLocalList(Payment payment, bool updateContexts = false)
		{
			if (payment == null)
			{
				StoreDebug.LogError(typeof(PaymentsController).Name + ":: payment is null");
				return false;
			}

			if (localPayments.ContainsKey(payment.Id.Id))
			{
				StoreDebug.LogWarning(typeof(PaymentsController).Name + ":: local payments list already contains this payment");
				return false;
			}

			NakedPayment normalizedPayment;
			// A NakedPayment instance is stored as the same object, so later changes to it show in
			// the local set. Any other Payment is copied into a new NakedPayment through
			// LoadPayment.
			if (payment is NakedPayment)
			{
				normalizedPayment = (NakedPayment)payment;
			}
			else
			{
				normalizedPayment = new NakedPayment();
				normalizedPayment.LoadPayment(payment);
			}
            // The key is read from the normalized payment, which is the object actually stored.
            localPayments.Add(normalizedPayment.Id.Id, normalizedPayment);

			if (updateContexts)
			{
				UpdatePaymentTraits();
			}

			return true;
		}

		/// <summary>
		/// Runs for the first server time update only. After that, the day windows are recomputed
		/// against the reliable clock.
		/// </summary>
		private void OnFirstServerTimeUpdated()
		{
			IndependentClock.ServerTimeUpdated -= OnFirstServerTimeUpdated;
			UpdatePaymentTraits();
		}

		#region payments migration

		/// <summary>
		/// True if either legacy payment file is still on disk. Migrate deletes both files, so this
		/// becomes false after a run.
		/// </summary>
		public bool IsMigrationAvailable()
		{
			return File.Exists(TGFilesPaths.User.PaymentsToSave)
			       || File.Exists(TGFilesPaths.User.PaymentsOld);
		}

		/// <summary>
		/// Reads each legacy file with its own PersistenceManager and converts entries whose ids
		/// are not in the local set. It deletes each file after the attempt, whether or not loading
		/// succeeded. The collected payments are passed out through OnPaymentMigration in one call.
		/// </summary>
		public void Migrate()
		{
			var migratingPayments = new List<Payment>(); // list for migration

			if (System.IO.File.Exists(TGFilesPaths.User.PaymentsToSave))
			{
				var persistManager = new PersistenceManager(TGFilesPaths.User.PaymentsToSave, BaseController.settings.AppIdString, false);
				// The type is qualified to pick the PaymentsState from the Mediator.Payments
				// namespace, whose PaymentsToSave dictionary is keyed by payment id.
				var loadingResult = persistManager.Load(null, out SyleRex.TG.Mediator.Payments.PaymentsState payments, false);

				if (loadingResult.Result == LoadingResultEnum.Success)
				{
					if (payments.PaymentsToSave.Count > 0)
					{
						foreach (var item in payments.PaymentsToSave)
						{
							// filter payments wait to be migrated
							if (!localPayments.ContainsKey(item.Key))
							{
								// Keyed entries are converted using the dictionary key as the id,
								// together with the app id from settings.
								var simplePayment = PaymentsConverter.ConvertLegacyPaymentToNaked(item.Key, item.Value, BaseController.settings.AppId);
                                migratingPayments.Add(simplePayment);
							}
						}
					}
				}

				// This runs outside the Success check, so a file that fails to load is removed as
				// well.
				System.IO.File.Delete(TGFilesPaths.User.PaymentsToSave);
			}

			if (System.IO.File.Exists(TGFilesPaths.User.PaymentsOld))
			{
				var persistManager = new PersistenceManager(TGFilesPaths.User.PaymentsOld, BaseController.settings.AppIdString, false);
				// The older file stores a LegacyPayments collection. Its entries are matched
				// against the local set by TransactionId rather than by a dictionary key.
				var loadingResult = persistManager.Load(null, out PaymentControllerState payments, false);

				if (loadingResult.Result == LoadingResultEnum.Success)
				{
					foreach (var payment in payments.LegacyPayments)
					{
						// filter payments wait to be migrated
						if (!localPayments.ContainsKey(payment.TransactionId))
						{
							var simplePayment = PaymentsConverter.ConvertLegacyPaymentToNaked(payment, BaseController.settings.AppId);
                            migratingPayments.Add(simplePayment);
						}
					}
				}

				System.IO.File.Delete(TGFilesPaths.User.PaymentsOld);
			}

			// The event fires only when something was collected. A run that finds nothing logs
			// nothing and notifies no one.
			if (migratingPayments.Count > 0)
			{
				StoreDebug.Log("PaymentsController:: Found {0} payments on disk for migration.",
				               migratingPayments.Count.ToString());
				OnPaymentMigration?.Invoke(migratingPayments);
			}
		}

		#endregion

		#region retrieve payments

		/// <summary>
		/// Fetches the purchases from the server in one request, passing short.MaxValue and 0 to
		/// OffsetLimit. On a UserPurchases payload it replaces the verified set, which also
		/// rebuilds the local set, recomputes the traits and saves. It then hands the caller the
		/// verified values. Any other payload is treated as a CommonFailure through a direct cast.
		/// </summary>
		public void RetrieveAllPurchases(Action<IEnumerable<NakedPayment>> onSuccess,
                                         Action<Exception> onFail)
		{
			paymentService.GetPurchases(new OffsetLimit((short)short.MaxValue, (short)0),
			                            purchases =>
			                            {
				                            if (purchases is PaymentService.OutGetPurchases.UserPurchases payloadValue)
				                            {
					                            StoreDebug.Log("PaymentsController:: Retrieving purchases success.");

					                            SetVerifiedServerPayments(payloadValue.Value.Payments);
					                            onSuccess?.Invoke(State.VerifiedPayments.Values);
				                            }
				                            else
				                            {
					                            var commonFailure = (PaymentService.OutGetPurchases.CommonFailure)purchases;
					                            StoreDebug.LogError("PaymentsController:: Retrieving purchases fail. Code: {0}. Error: \"{1}\"",
					                                                commonFailure.Value.Code.ToString(), commonFailure.Value.Message);

					                            // The server's message is wrapped so the caller gets
					                            // an Exception either way. Transport errors reach
					                            // onFail as they are.
					                            var exception = new CommonFailureBookkeeperException(commonFailure.Value.Message);
					                            onFail?.Invoke(exception);
				                            }
			                            },
			                            ex =>
			                            {
				                            StoreDebug.LogWarning(
				                                                  "PaymentsController:: Retrieving purchases fail with transport exception. Error: \"{0}\"",
				                                                  ex.Message);
				                            onFail?.Invoke(ex);
			                            });
		}

		/// <summary>
		/// Replaces the verified set wholesale, then rebuilds the local set from it and saves. A
		/// null list is logged and leaves everything unchanged.
		/// </summary>
		public void SetVerifiedServerPayments(List<Payment> payments)
		{
			if (payments == null)
			{
				StoreDebug.LogError(typeof(PaymentsController) + ":: payments in SetServerPayments is null!");
				return;
			}

			State.VerifiedPayments.Clear();
			foreach (var verifiedPayment in payments)
			{
                // The indexer is used, so for a repeated id the later entry wins. The direct cast
                // requires each element to actually be a NakedPayment.
                State.VerifiedPayments[verifiedPayment.Id.Id] = (NakedPayment)verifiedPayment;
			}

			UpdateLocalPaymentsList();
			Save();
		}

		/// <summary>
		/// Returns false as soon as any id is already verified. An empty list returns true.
		/// </summary>
		public bool AllVerifiedServerPaymentsPaymentsAreNotExisted(List<Payment> serverPayments)
		{
			foreach (var payment in serverPayments)
			{
				if (State.VerifiedPayments.ContainsKey(payment.Id.Id))
				{
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Each payment is added without a trait update, and the traits are recomputed once at the
		/// end if any payment was new to the local set. AddVerifiedServerPayment still saves once
		/// per payment that is added.
		/// </summary>
		public void AddVerifiedServerPayments(List<Payment> serverPayments)
		{
			var addNewPayment = false;
			foreach (var serverPayment in serverPayments)
			{
				addNewPayment |= AddVerifiedServerPayment(serverPayment, false);
			}

			if (addNewPayment)
			{
				UpdatePaymentTraits();
			}
		}

		/// <summary>
		/// Returns true only when the payment was new to both sets. A payment that was already
		/// local but not yet verified is moved into the verified set and returns false. In that
		/// case the local count is unchanged, so the traits need no recompute.
		/// </summary>
		private bool AddVerifiedServerPayment(Payment verifiedPayment, bool updateContexts)
		{
			if (verifiedPayment == null)
			{
				StoreDebug.LogError(typeof(PaymentsController).Name + ":: PurchaseItemPayment is null");
				return false;
			}

			if (State.VerifiedPayments.ContainsKey(verifiedPayment.Id.Id))
			{
				StoreDebug.LogWarning(typeof(PaymentsController).Name + ":: UserPayments already contains this payment");
				return false;
			}

			var newLocalPayment = false;
			// The existing local instance is reused, so both dictionaries then share one object
			// for this id.
			if (localPayments.TryGetValue(verifiedPayment.Id.Id, out NakedPayment localPayment))
			{
				State.VerifiedPayments.Add(localPayment.Id.Id, localPayment);
			}
			else
			{
				localPayment = new NakedPayment();
				localPayment.LoadPayment(verifiedPayment);

				State.VerifiedPayments.Add(localPayment.Id.Id, localPayment);
				localPayments.Add(localPayment.Id.Id, localPayment);

				if (updateContexts)
				{
					UpdatePaymentTraits();
				}

				newLocalPayment = true;
			}

			// Both paths that add a payment reach this line. The null and already-verified checks
			// return early without saving.
			Save();
			return newLocalPayment;
		}

		#endregion

		#region traits

		/// <summary>
		/// Recomputes every payment trait from the local set in one pass. Amounts are stored in
		/// hundredths, so 1999 becomes 19.99.
		/// </summary>
		private void UpdatePaymentTraits()
		{
			// payment count
			traitsController.SetIntTrait("$Payments.PaymentCount", localPayments.Count);

			// first payment
			NakedPayment firstPayment = null;
			var firstPaymentDate = DateTime.MinValue;

			NakedPayment lastPayment = null;
			var lastPaymentDate = DateTime.MinValue;

			// The window counters and the today counter overlap. A payment made today counts
			// toward all three.
			var purchaseCountLast30Days = 0;
			var purchaseCountLast7Days = 0;
			var purchaseCountToday = 0;

			float totalAmountSpend = 0;
			float paymentAmountToday = 0;
			float paymentAmountLast7Days = 0;
			float paymentAmountLast30Days = 0;
			float? largestPayment = null;
			
			// Today is taken from the reliable clock as a UTC date. Each payment time is also
			// converted to UTC below, so the day spans compare calendar days in UTC.
			var todayUtc = IndependentClock.ReliableUtcNow.Date;

			foreach (var payment in localPayments)
			{
				var amount = payment.Value.Amount / 100f;

				// Payments without a date still count toward the total amount, the largest amount
				// and the PaymentCount trait. They are left out of the first and last payment
				// values and the day windows.
				if (payment.Value.At != DateTime.MinValue)
				{
					var at= payment.Value.At.ToUniversalTime();
					
					// first payment info
					if (firstPayment == null || at < firstPaymentDate)
					{
						firstPayment = payment.Value;
						firstPaymentDate = at;
					}

					// last payment info
					if (lastPayment == null || at > lastPaymentDate)
					{
						lastPayment = payment.Value;
						lastPaymentDate = at;
					}

					// This is the number of whole UTC calendar days between today and the payment
					// day. Example: a payment at 23:00 yesterday gives 1, and a payment 30 days
					// ago gives 30, which still counts toward the 30-day window.
					var daySpan = (todayUtc - at.Date).Days;

					if (daySpan <= 30)
					{
						paymentAmountLast30Days += amount;
						++purchaseCountLast30Days;
					}

					if (daySpan <= 7)
					{
						paymentAmountLast7Days += amount;
						++purchaseCountLast7Days;
					}

					if (todayUtc == at.Date)
					{
						++purchaseCountToday;
						paymentAmountToday += amount;
					}
				}

				// other info
				if (largestPayment == null || amount > largestPayment)
				{
					largestPayment = amount;
				}

				totalAmountSpend += amount;
			}

			// The first and last payment traits are written only when at least one dated payment
			// exists. Otherwise they keep whatever values they held before.
			if (firstPayment != null)
			{
				traitsController.SetDateTimeTrait("$Payments.FirstPaymentDate", firstPaymentDate);
				traitsController.SetDoubleTrait("$Payments.FirstPaymentAmount", firstPayment.Amount / 100f);
			}

			if (lastPayment != null)
			{
				traitsController.SetDateTimeTrait("$Payments.LastPaymentDate", lastPaymentDate);
				traitsController.SetDoubleTrait("$Payments.LastPaymentAmount", lastPayment.Amount / 100f);
				traitsController.SetStringTrait("$Payments.LastPaymentCurrency", lastPayment.Currency);
			}

			// count
			traitsController.SetIntTrait("$Payments.PaymentCountLast30Days", purchaseCountLast30Days);
			traitsController.SetIntTrait("$Payments.PaymentCountLast7Days", purchaseCountLast7Days);
			traitsController.SetIntTrait("$Payments.PaymentCountToday", purchaseCountToday);

			// amount day
			traitsController.SetDoubleTrait("$Payments.LargestPurchaseAmount", largestPayment.HasValue ? largestPayment.Value : 0);
			traitsController.SetDoubleTrait("$Payments.TotalAmountPaid", totalAmountSpend);
			traitsController.SetDoubleTrait("$Payments.PaymentAmountToday", paymentAmountToday);
			traitsController.SetDoubleTrait("$Payments.PaymentAmountLast7Days", paymentAmountLast7Days);
			traitsController.SetDoubleTrait("$Payments.PaymentAmountLast30Days", paymentAmountLast30Days);
		}

		#endregion

		#region vault migration

		/// <summary>
		/// Converts vault entries whose keys are not in the local set and passes them out through
		/// OnPaymentMigration. A null dictionary is logged and ignored, and an empty one returns
		/// silently.
		/// </summary>
		public void VaultPaymentsMigration(Dictionary<string, PaymentServerModel> payments)
		{
			if (payments == null)
			{
				BookkeeperDebug.LogError(typeof(PaymentsController).Name + ":: VaultPaymentsMigration has invalid parameters");
				return;
			}
			
			if (payments.Count == 0)
			{
				return;
			}

			var migratePayments = new List<Payment>();
			
			foreach (var payment in payments)
			{
				// filter payments waiting for migration
				if (!localPayments.ContainsKey(payment.Key))
				{
                    var simplePayment = 
						PaymentsConverter.ConvertLegacyPaymentToNaked(payment.Key, payment.Value, BaseController.settings.AppId);
                    migratePayments.Add(simplePayment);
				}
			}

			if (migratePayments.Count > 0)
			{
				StoreDebug.Log("PaymentsController:: Found {0} payments in vault for migration.",
				               migratePayments.Count.ToString());

				OnPaymentMigration?.Invoke(migratePayments);
			}
		}
		
		#endregion

		#region purchase request

		/// <summary>
		/// Sends the purchase with the current UTC offset in seconds. Each failure type is routed
		/// to its own handler, and most of those handlers drop the payment from the local set. Any
		/// response that is not a failure type is cast to PurchaseResponse and treated as success.
		/// </summary>
		public void ProcessPurchaseRequest(Payment purchasePayment,
		                                   BucketID purchaseBucketId,
		                                   Action<PurchaseResponse> onSuccess,
		                                   Action<Exception> onFail)
		{
			paymentService.Purchase(purchasePayment,
			                        purchaseBucketId,
			                        TimeUtils.UtcOffsetSeconds,
			                        response =>
			                        {
				                        switch (response)
				                        {
				                            case PaymentService.OutPurchase.CommonFailure commonFailure:
					                            ProcessPurchaseCommonFailure(purchasePayment, onFail, commonFailure.Value.Code, commonFailure.Value.Message);
					                            break;

				                            case PaymentService.OutPurchase.UnknownItemsFailure _:
					                            ProcessPurchaseUnknownItemsFailure(purchasePayment, onFail);
					                            break;

				                            case PaymentService.OutPurchase.PurchaseFailure purchaseFailure:
					                            if (purchaseFailure.Value is PurchaseFailure.InvalidPaymentFailure)
					                            {
						                            ProcessPurchaseInvalidPaymentFailure(purchasePayment, onFail);
					                            }
					                            else if (purchaseFailure.Value is PurchaseFailure.UnknownPaymentFailure)
					                            {
						                            ProcessPurchaseUnknownPaymentFailure(purchasePayment, onFail);
					                            }
					                            else if (purchaseFailure.Value is PurchaseFailure.UnknownPackageFailure)
					                            {
						                            ProcessPurchaseUnknownPackageFailure(purchasePayment, onFail);
					                            }

					                            break;

				                            default:
					                            var purchaseResponse = (PaymentService.OutPurchase.PurchaseResponse)response;
					                            ProcessPurchaseSuccess(purchasePayment, onSuccess, purchaseResponse.Value);
					                            break;
				                        }
			                        },
			                        e => { ProcessPurchaseTransportException(onFail, e); });
		}

		/// <summary>
		/// Works the same as ProcessPurchaseRequest, but also asks the server to dispose of items,
		/// either all of them or the given list. It has one more failure case,
		/// NotEnoughItemsFailure, which is checked inside the default branch before the success
		/// cast.
		/// </summary>
		public void ProcessPurchaseAndDisposeRequest(Payment purchasePayment,
		                                             BucketID purchaseBucketId,
		                                             bool disposeAll,
		                                             List<ItemUnit> disposeItems,
		                                             Action<PurchaseResponse> onSuccess,
		                                             Action<Exception> onFail)
		{
			paymentService.PurchaseAndDispose(purchasePayment,
			                                  disposeAll,
			                                  disposeItems,
			                                  purchaseBucketId,
			                                  TimeUtils.UtcOffsetSeconds,
			                                  response =>
			                                  {
				                                  switch (response)
				                                  {
				                                      case PaymentService.OutPurchaseAndDispose.CommonFailure commonFailure:
					                                      ProcessPurchaseCommonFailure(purchasePayment, onFail, commonFailure.Value.Code,
					                                                                   commonFailure.Value.Message);
					                                      break;

				                                      case PaymentService.OutPurchaseAndDispose.UnknownItemsFailure _:
					                                      ProcessPurchaseUnknownItemsFailure(purchasePayment, onFail);
					                                      break;

				                                      case PaymentService.OutPurchaseAndDispose.PurchaseFailure purchaseFailure:
					                                      if (purchaseFailure.Value is PurchaseFailure.InvalidPaymentFailure)
					                                      {
						                                      ProcessPurchaseInvalidPaymentFailure(purchasePayment, onFail);
					                                      }
					                                      else if (purchaseFailure.Value is PurchaseFailure.UnknownPaymentFailure)
					                                      {
						                                      ProcessPurchaseUnknownPaymentFailure(purchasePayment, onFail);
					                                      }
					                                      else if (purchaseFailure.Value is PurchaseFailure.UnknownPackageFailure)
					                                      {
						                                      ProcessPurchaseUnknownPackageFailure(purchasePayment, onFail);
					                                      }

					                                      break;

				                                      default:
					                                      if (response is PaymentService.OutPurchaseAndDispose.NotEnoughItemsFailure)
					                                      {
						                                      BookkeeperDebug.LogWarning(
						                                                                 "PaymentsController:: Purchase and dispose \"{0}\" for package \"{1}\" failed with NotEnoughItemsFailure.",
						                                                                 purchasePayment.Id.Id,
						                                                                 purchasePayment.Package.Id.ToString());

						                                      // Like the other specific failures, this drops the
						                                      // pending payment locally and recomputes the traits
						                                      // before reporting.
						                                      RemovePaymentFromLocalList(purchasePayment.Id.Id, true);
						                                      onFail?.Invoke(new NotEnoughItemsException());
					                                      }
					                                      else
					                                      {
						                                      var purchaseResponse = (PaymentService.OutPurchaseAndDispose.PurchaseResponse)response;
						                                      ProcessPurchaseSuccess(purchasePayment, onSuccess, purchaseResponse.Value);
					                                      }
					                                      break;
				                                  }
			                                  },
			                                  e => { ProcessPurchaseTransportException(onFail, e); });
		}

		/// <summary>
		/// A TransportException with response code 400 is turned into a PaymentException carrying
		/// its message. Every other exception is passed on unchanged.
		/// </summary>
		private static void ProcessPurchaseTransportException(Action<Exception> onFail, Exception e)
		{
			BookkeeperDebug.LogWarning("PaymentsController::Purchase failed with transport exception. Error: \"{0}\".",
			                           e.Message);

			if (e is TransportException ex && ex.ResponseCode == 400)
			{
				onFail.Invoke(new PaymentException(ex.Message));
			}
			else
			{
				onFail.Invoke(e);
			}
		}

		/// <summary>
		/// Moves the payment into the verified set with updateContexts set, which saves, before
		/// notifying the caller with the server's response.
		/// </summary>
		private void ProcessPurchaseSuccess(Payment purchasePayment, Action<PurchaseResponse> onSuccess, PurchaseResponse userInventory)
		{
			BookkeeperDebug.Log("PaymentsController:: Purchase \"{0}\" for package \"{1}\" success.",
			                    purchasePayment.Id.Id,
			                    purchasePayment.Package.Id.ToString());

			AddVerifiedServerPayment(purchasePayment, true);
			onSuccess?.Invoke(userInventory);
		}

		/// <summary>
		/// Removes the payment from the local set with a trait update, then reports a failure
		/// specific to the case. The three handlers below do the same with their own exception
		/// types.
		/// </summary>
		private void ProcessPurchaseUnknownItemsFailure(Payment purchasePayment, Action<Exception> onFail)
		{
			BookkeeperDebug.LogWarning(
			                           "PaymentsController:: Purchase \"{0}\" for package \"{1}\" failed with UnknownItemsFailure.",
			                           purchasePayment.Id.Id,
			                           purchasePayment.Package.Id.ToString());

			RemovePaymentFromLocalList(purchasePayment.Id.Id, true);
			onFail?.Invoke(new UnknownItemsException());
		}

		/// <summary>
		/// Same removal and trait update as the handler above, reported as an
		/// UnknownPackageException.
		/// </summary>
		private void ProcessPurchaseUnknownPackageFailure(Payment purchasePayment, Action<Exception> onFail)
		{
			BookkeeperDebug.LogWarning(
			                           "PaymentsController:: Purchase \"{0}\" for package \"{1}\" failed with UnknownPackageFailure.",
			                           purchasePayment.Id.Id,
			                           purchasePayment.Package.Id.ToString());

			RemovePaymentFromLocalList(purchasePayment.Id.Id, true);
			onFail?.Invoke(new UnknownPackageException());
		}

		/// <summary>
		/// Same removal and trait update as the handler above, reported as an
		/// UnknownPaymentException.
		/// </summary>
		private void ProcessPurchaseUnknownPaymentFailure(Payment purchasePayment, Action<Exception> onFail)
		{
			BookkeeperDebug.LogWarning(
			                           "PaymentsController:: Purchase \"{0}\" for package \"{1}\" failed with UnknownPaymentFailure.",
			                           purchasePayment.Id.Id,
			                           purchasePayment.Package.Id.ToString());

			RemovePaymentFromLocalList(purchasePayment.Id.Id, true);
			onFail?.Invoke(new UnknownPaymentException());
		}

		/// <summary>
		/// Same removal and trait update as the handler above, reported as an
		/// InvalidPaymentException.
		/// </summary>
		private void ProcessPurchaseInvalidPaymentFailure(Payment purchasePayment, Action<Exception> onFail)
		{
			BookkeeperDebug.LogWarning(
			                           "PaymentsController:: Purchase \"{0}\" for package \"{1}\" failed with InvalidPaymentFailure.",
			                           purchasePayment.Id.Id,
			                           purchasePayment.Package.Id.ToString());

			RemovePaymentFromLocalList(purchasePayment.Id.Id, true);
			onFail?.Invoke(new InvalidPaymentException());
		}

		/// <summary>
		/// Unlike the specific failures, this one leaves the payment in the local set. The
		/// formatted log text becomes the exception message.
		/// </summary>
		private static void ProcessPurchaseCommonFailure(Payment purchasePayment,
		                                                 Action<Exception> onFail,
		                                                 sbyte code,
		                                                 string errorMessage)
		{
			var log = string.Format("PaymentsController:: Purchase \"{0}\" for package \"{1}\" failed with CommonFailure. Code: {2}. Error: \"{3}\".",
			                        purchasePayment.Id.Id,
			                        purchasePayment.Package.Id.ToString(),
			                        code.ToString(),
			                        errorMessage);

			BookkeeperDebug.LogError(log);
			onFail?.Invoke(new CommonFailureBookkeeperException(log));
		}
		#endregion

		#region payment migration

		/// <summary>
		/// Sends the legacy payments to the server for migration. Any response other than
		/// CommonFailure counts as success. On success the sent list is added to the verified set,
		/// with traits recomputed if any payment was new, and the raw response is passed to
		/// onSuccess.
		/// </summary>
		public void ProcessMigrateRequest(List<Payment> purchaseMigrationPayments,
		                                  Action<PaymentService.OutMigrate> onSuccess,
		                                  Action<Exception> onFail)
		{
			paymentService.Migrate(purchaseMigrationPayments,
			                       response =>
			                       {
				                       switch (response)
				                       {
				                           case PaymentService.OutMigrate.CommonFailure commonFailure:
					                           string log = StringUtils.Format("PaymentsController:: Purchase migration fail with CommonFailure. Code: {0}. Error: \"{1}\".",
					                                                           commonFailure.Value.Code.ToString(),
					                                                           commonFailure.Value.Message);
					                           BookkeeperDebug.LogError(log);
					                           onFail?.Invoke(new CommonFailureBookkeeperException(log));
					                           break;

				                           default:
					                           // The payments are marked verified before onSuccess
					                           // runs, so the caller sees the updated sets and
					                           // traits.
					                           AddVerifiedServerPayments(purchaseMigrationPayments);

					                           BookkeeperDebug.Log("PaymentsController:: Purchase migration success.");
					                           onSuccess?.Invoke(response);

					                           break;
				                       }
			                       },
			                       e =>
			                       {
				                       BookkeeperDebug.LogWarning(
				                                                  "PaymentsController:: Purchase migration failed with transport exception. Error: \"{0}\".",
				                                                  e.Message);
				                       onFail?.Invoke(e);
			                       });
		}

		#endregion
	}
}
