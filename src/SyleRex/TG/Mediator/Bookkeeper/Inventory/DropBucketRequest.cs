/*
 * Queues the removal of a whole bucket, identified by BucketId, and forwards the id and the
 * FromDetached flag unchanged to the InventoryController when queued and when processed. SetValue
 * must run first, because both calls dereference the controller. The request is serializable, not
 * force-executed and not fail-fast.
 */
using System;
using Net.Sylerex.Services.Bookkeeper;

namespace SyleRex.TG.Mediator.Bookkeeper.Inventory
{
	public class DropBucketRequest : BookkeeperQueueRequestProcessable, ISetable<InventoryController>
	{
		public BucketID BucketId;
		public bool FromDetached;

		private InventoryController inventoryController;

		/// <summary>
		/// Following constructor is required for serialisation
		/// </summary>
		public DropBucketRequest()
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

		public override void Process(Action onSuccess, Action<Exception> onFailRetry)
		{
			inventoryController.ProcessDropBucket(this.BucketId, this.FromDetached, onSuccess, onFailRetry);
		}

		public override bool OnAddedToQueue()
		{
			return inventoryController.DropBucketAddedToQueue(this.BucketId, this.FromDetached);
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
