/*
 * Requests the current inventory, passing the request itself to the InventoryController so the
 * controller can reach the OnSuccess callback typed to TGUserInventory. It is never serialized, is
 * always force-executed and is fail-fast. OnAddedToQueue always accepts the request without
 * consulting the controller, but Process still needs the controller set through SetValue first.
 */
using System;
using Net.Sylerex.Services.Bookkeeper;

namespace SyleRex.TG.Mediator.Bookkeeper.Inventory
{
	public class RetrieveInventoryRequest : BookkeeperQueueRequestProcessable, ISetable<InventoryController>, IRequestCallback<TGUserInventory>, IFailableRequest
	{
		/// <summary>
		/// Leaves both callbacks null, so Failure does nothing for a request built this way.
		/// </summary>
		public RetrieveInventoryRequest()
		{
		}

		public RetrieveInventoryRequest(Action<TGUserInventory> onSuccess, Action<Exception> onFail)
		{
			this.OnSuccess = onSuccess;
			this.OnFail = onFail;
		}

		public Action<TGUserInventory> OnSuccess {get; private set;}
		public Action<Exception> OnFail {get; private set;}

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

		public override void Process(Action onSuccess, Action<Exception> onFail)
		{
			inventoryController.ProcessRetrieveInventory(this, onSuccess, onFail);
		}

		public void SetValue(InventoryController value)
		{
			inventoryController = value;
		}

		public override bool OnAddedToQueue()
		{
			return true;
		}

		/// <summary>
		/// Hands the exception to OnFail when a callback was supplied, and otherwise drops it
		/// quietly.
		/// </summary>
		public void Failure(Exception exception)
		{
			if (OnFail != null)
			{
				OnFail(exception);
			}
		}

		private InventoryController inventoryController;
	}
}
