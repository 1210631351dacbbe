/*
 * Queues the removal of a list of item units from one bucket, handing Items and Bucket to an
 * InventoryController both when the request is queued and when it is processed. SetValue must
 * supply the controller before OnAddedToQueue or Process runs, since both dereference it directly.
 * The request is serializable, not force-executed and not fail-fast, and the visitor overload
 * dispatches with this concrete type.
 */
using System;
using System.Collections.Generic;
using Net.Sylerex.Services.Bookkeeper;

namespace SyleRex.TG.Mediator.Bookkeeper.Inventory
{
	public class DisposeItemsRequest : BookkeeperQueueRequestProcessable, ISetable<InventoryController>
	{
		/// <summary>
		/// Starts as an empty list rather than null, so a request built with the parameterless
		/// constructor can be processed without a null check.
		/// </summary>
		public List<ItemUnit> Items = new List<ItemUnit>();
		public BucketID Bucket;

		private InventoryController inventoryController;

		/// <summary>
		/// Following constructor is required for serialisation
		/// </summary>
		public DisposeItemsRequest()
		{
		}

		public override void Process(Action onSuccess, Action<Exception> onFail)
		{
			inventoryController.ProcessDispose(Items, Bucket, onSuccess, onFail);
		}

		public override bool IsSerializable()
		{
			return true;
		}

		public override bool IsForceExecute()
		{
			return false;
		}

		public override bool IsFailFast()
		{
			return false;
		}

		public void SetValue(InventoryController value)
		{
			inventoryController = value;
		}

		public override bool OnAddedToQueue()
		{
			return inventoryController.DisposeAddedToQueue(Items, Bucket);
		}

		public override void Process(IBookkeeperVisitor visitor)
		{
			visitor.Visit(this);
		}
	}
}
