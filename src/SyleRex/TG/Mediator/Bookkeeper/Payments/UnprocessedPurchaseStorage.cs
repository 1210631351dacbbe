/*
 * Persists at most one pending purchase in the user's unprocessed-purchase file. Each setter
 * replaces whatever is in the slot, including swapping a plain purchase for a dispose one or the
 * reverse, and saves immediately. MarkAsProcessed empties the slot.
 */
using SyleRex.TG.Core;
using SyleRex.TG.Mediator.Analytics;
using SyleRex.TG.Mediator.Controller;
using Net.Sylerex.Services.Bookkeeper;

namespace SyleRex.TG.Mediator.Bookkeeper.Payments
{
	public class UnprocessedPurchaseStorage : ControllerWithSave<UnprocessedPurchaseState>
	{
		public UnprocessedPurchaseStorage() : base(TGFilesPaths.User.UnprocessedPurchase, true)
		{
			Load(new UnprocessedPurchaseState());
		}

		public bool UnprocessedPurchaseExists()
		{
			// A pending purchase exists exactly when PurchaseInfo is non-null, and MarkAsProcessed
			// resets it to null.
			return State.PurchaseInfo != null;
		}

		public UnprocessedPurchase GetUnprocessedPurchaseInfo()
		{
			return State.PurchaseInfo;
		}

		public void SetUnprocessedPurchase(System.Guid id, string bucketId, AnalyticsCustomVariables analyticsData)
		{
			State.PurchaseInfo = new UnprocessedPurchase(){
				PackageId = id,
				BucketId = bucketId,
				AnalyticsData = analyticsData
			};
			Save();
		}

		public void SetUnprocessedPurchaseAndDispose(System.Guid id, string bucketId, AnalyticsCustomVariables analyticsData, bool disposeAll, 
			System.Collections.Generic.List<ItemUnit> disposeItems)
		{
			// The caller's list is stored by reference, so later changes to it show up in State
			// until the slot is replaced.
			State.PurchaseInfo = new UnprocessedPurchaseAndDispose(){
				PackageId = id,
				BucketId = bucketId,
				AnalyticsData = analyticsData,
				DisposeAll = disposeAll,
				DisposeItems = disposeItems
			};
			Save();
		}

		public void MarkAsProcessed()
		{
			State.PurchaseInfo = null;
			Save();
		}
	}
}
