/*
 * Queues a grant of item units into one bucket, passing Items and Bucket to the
 * InventoryController when queued and when processed. The controller must be set through SetValue
 * first, because both calls dereference it. The request is serializable, not force-executed and
 * not fail-fast, and Items starts as an empty list.
 */
using System;
using System.Collections.Generic;
using Net.Sylerex.Services.Bookkeeper;

namespace SyleRex.TG.Mediator.Bookkeeper.Inventory
{
	public class GrantItemsRequest : BookkeeperQueueRequestProcessable, ISetable<InventoryController>
	{
		public List<ItemUnit> Items = new List<ItemUnit>();
		public BucketID Bucket;

		private InventoryController inventoryController;

		/// <summary>
		/// Following constructor is required for serialisation
		/// </summary>
		public GrantItemsRequest()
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
			inventoryController.ProcessGrant(Items, Bucket, onSuccess, onFail);
		}

		public void SetValue(InventoryController value)
		{
			inventoryController = value;
		}

		public override bool OnAddedToQueue()
		{
			return inventoryController.GrantAddedToQueue(Items, Bucket);
		}
	}
}
