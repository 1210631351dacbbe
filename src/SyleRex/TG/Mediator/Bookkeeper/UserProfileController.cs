/*
 * Wraps the user profile service client. RetrieveFullUserProfile sends one retrieve call and turns
 * the reply into either a UserProfile on the success callback or an exception on the failure
 * callback, logging each outcome.
 */
using System;
using Net.Sylerex.Services.Bookkeeper;
using Net.Sylerex.Services.Shared;
using SyleRex.TG.Core;
using SyleRex.TG.Mediator.Bookkeeper.Inventory;

namespace SyleRex.TG.Mediator.Bookkeeper
{
	public class UserProfileController
	{ 
		private readonly UserProfileServiceClient userProfileService;

		public UserProfileController(UserProfileServiceClient userProfileService)
		{
			this.userProfileService = userProfileService;
		}
		
		public void RetrieveFullUserProfile(int offset, Action<UserProfile> onSuccess, Action<Exception> onFail)
		{
			// The first two arguments are null, and the paging object carries short.MaxValue
			// alongside the caller's offset.
			userProfileService.Retrieve(null, null, new OffsetLimit(short.MaxValue, offset), response =>
			{
				if (response is UserProfileService.OutRetrieve.UserProfile userResult)
				{
					FlowDebug.Log("UserProfileController:: Retrieve full user profile success!");
					onSuccess?.Invoke(userResult.Value);
				}
				else
				{
					// Any reply that is not a profile is treated as a CommonFailure, and its
					// message becomes a CommonFailureBookkeeperException.
					var commonFailure = (UserProfileService.OutRetrieve.CommonFailure) response;
					BookkeeperDebug.LogError("UserProfileController:: Retrieve full user profile failed due to \"CommonFailure\". Code: {0}. Error: \"{1}\".",
						commonFailure.Value.Code.ToString(), commonFailure.Value.Message);
					onFail?.Invoke(new CommonFailureBookkeeperException(commonFailure.Value.Message));
				}
			}, exception =>
			{
				// Transport exceptions are logged as warnings and passed to onFail unchanged.
				BookkeeperDebug.LogWarning("UserProfileController:: Retrieve full user profile failed due to transport exception. Error: \"{0}\".",
					exception.Message);
				onFail?.Invoke(exception);
			});
		}
	}
}
