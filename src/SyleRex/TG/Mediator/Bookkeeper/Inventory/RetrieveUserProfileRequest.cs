/*
 * A queued request that loads the full user profile through the bookkeeper controller, then runs
 * the queue's success callback followed by the one given at construction. Failures go straight to
 * the queue's handler.
 */
using System;

namespace SyleRex.TG.Mediator.Bookkeeper.Inventory
{
	public class RetrieveUserProfileRequest : BookkeeperQueueRequestProcessable, ISetable<BookkeeperController>
	{
		private Action onSuccess;
		private BookkeeperController controller;
		
		public RetrieveUserProfileRequest(Action onSuccess)
		{
			this.onSuccess = onSuccess;
		}

		public override bool IsSerializable() { return false; }
		public override bool IsForceExecute() {	return true; }
		public override bool IsFailFast() { return false; }
		
		public override void Process(Action onSuccess, Action<Exception> onFail)
		{
			// SetValue must have supplied the controller before Process runs.
			controller.ProcessRetrieveFullUserProfile(() =>
			{
			    onSuccess?.Invoke();
			    this.onSuccess?.Invoke();
			}, onFail);
		}
		
		public void SetValue(BookkeeperController value) => controller = value;

		public override bool OnAddedToQueue() { return true; }
	}
}
