/*
 * Queues a trade that disposes DisposeItems from FromBucket and grants GrantItems into ToBucket,
 * with the InventoryController doing the work both when the request is queued and when it is
 * processed. SetValue must supply the controller before either call. The request is serializable,
 * not force-executed and not fail-fast, and the visitor overload dispatches with this concrete
 * type.
 */
using System;
using System.Collections.Generic;
using Net.Sylerex.Services.Bookkeeper;

namespace SyleRex.TG.Mediator.Bookkeeper.Inventory
{
	public class TradeRequest : BookkeeperQueueRequestProcessable, ISetable<InventoryController>
	{
		public List<ItemUnit> GrantItems = new List<ItemUnit>();
		public List<ItemUnit> DisposeItems = new List<ItemUnit>();
		public BucketID ToBucket;
		public BucketID FromBucket;

		private InventoryController inventoryController;

		/// <summary>
		/// Following constructor is required for serialisation
		/// </summary>
		public TradeRequest()
		{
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

		public override void Process(Action onSuccess, Action<Exception> onFail)
		{
			inventoryController.ProcessTrade(GrantItems, DisposeItems, ToBucket, FromBucket, onSuccess, onFail);
		}

		public override bool OnAddedToQueue()
		{
			return inventoryController.TradeAddedToQueue(GrantItems, DisposeItems, ToBucket, FromBucket);
		}

		public void SetValue(InventoryController value)
		{
			inventoryController = value;
		}

		public override void Process(IBookkeeperVisitor visitor)
		{
			visitor.Visit(this);
		}
	}
}
