/*
 * Queued request that asks the store controller to collect a package into a bucket, yielding a
 * UserInventory. Unlike purchase requests, it is not serializable, it is fail-fast, and it adds
 * nothing to any list when queued.
 */
using System;
using Net.Sylerex.Services.Bookkeeper;

namespace SyleRex.TG.Mediator.Bookkeeper.Payments
{
	public class CollectRequest : BookkeeperQueueRequestProcessable<UserInventory>, ISetable<StoreController>, IFailableRequest
	{
		public System.Action<TGUserInventory> OnSuccess { get; private set; }
		public System.Action<Exception> OnFail { get; private set; }

		public PackageID PackageId;
		public BucketID BucketId;

		protected StoreController storeController;

		public CollectRequest(PackageID packageId, BucketID bucketId, System.Action<TGUserInventory> onSuccess, System.Action<Exception> onFail)
		{
			PackageId = packageId;
			BucketId = bucketId;
			OnSuccess = onSuccess;
			OnFail = onFail;
		}

		public override bool IsSerializable()
		{
			return false;
		}

		public override bool IsForceExecute()
		{
			return true;
		}

		public override bool IsFailFast()
		{
			return true;
		}

		public override bool OnAddedToQueue()
		{
			return true;
		}

		/// <summary>
		/// This uses the callbacks passed in by the queue, not the stored OnSuccess, whose
		/// parameter type is TGUserInventory rather than UserInventory.
		/// </summary>
		public override void Process(Action<UserInventory> onSuccess, Action<Exception> onFail)
		{
			storeController.ProcessCollectRequest(PackageId, BucketId, onSuccess, onFail);
		}

		public override void Process(IBookkeeperVisitor visitor)
		{
			visitor.Visit(this);
		}

		public void SetValue(StoreController value)
		{
			storeController = value;
		}

		/// <summary>
		/// Failure is reported through the stored OnFail, and a null callback is skipped.
		/// </summary>
		public void Failure(Exception exception)
		{
			OnFail?.Invoke(exception);
		}
	}
}
