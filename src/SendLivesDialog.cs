/*
 * Shows the in-game friends who can receive a life gift, lets the player select them, and sends a
 * "life_gift" request to the selected friends. Enabling the object starts a refresh that may first
 * show a no-friends error, then builds the selection list and passes it to Refresh. OnSend starts
 * at most one send routine at a time, and the sendingRoutine field is the guard.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class SendLivesDialog : FriendSelectionDialog
{
	public static bool ShowFriendsWithoutApp = false;
	/// <summary>
	/// When set, a player with no friends at all sees an error dialog before the list is built.
	/// </summary>
	public bool ShowErrorMessageIfNoFrieds;

	private Coroutine sendingRoutine = null;

	private void OnEnable()
	{
		// Clears the guard on each enable. A send routine that was stopped when the object was
		// disabled never reaches its own reset.
		sendingRoutine = null;
		StartCoroutine(RefreshRoutine());
	}
	
	private IEnumerator ShowErrorMessageIfNoFriends()
	{
		if (!ShowErrorMessageIfNoFrieds)
			yield break;

		// Checks the full friend list, not just the in-game friends. After the player closes the
		// error, the previous dialog is reopened.
		if (MonoService<FacebookAssistant>.Instance.GetAllFriends().Count == 0)
		{
			// show dialog that there are no friends and playing now 
			StandardDialog.Show(CkLocalizationManager.OopsTerm, CkLocalizationManager.FacebookNetworkErrorTerm, false, "OK");
			while (StandardDialog.IsOpen)
            {
                yield return null;
            }
			UIAssistant.main.ShowPreviousDialog();
			yield break;
		}
	}

	IEnumerator RefreshRoutine()
	{
		yield return StartCoroutine(ShowErrorMessageIfNoFriends());
		
		List<FacebookAssistant.FacebookFriendData> friends = MonoService<FacebookAssistant>.Instance.GetInGameFriendsList();
			
		List<FriendSelectionData> friendList = new List<FriendSelectionData>();

		foreach (FacebookAssistant.FacebookFriendData friend in friends)
		{
			// Friends excluded from "life_gift" requests are left out of the list.
			if (MonoSingleton<CharmKingRequestWrapper>.Instance.IsExcluded(friend.FacebookId, "life_gift"))
				continue;

			FriendSelectionData friendData = new FriendSelectionData();
			friendData.friend = friend;
			friendData.isSelected = false;

			friendList.Add(friendData);
		}

		Refresh(friendList);
	}

    public void OnSend()
	{
		if (sendingRoutine == null)
			sendingRoutine = StartCoroutine(OnSendRoutine());
	}

    private IEnumerator OnSendRoutine()
    {
		List<string> recipients = new List<string>();

        foreach(var friend in _friendList)
        {
            if (friend.isSelected)
                recipients.Add(friend.friend.FacebookId);
        }

        if (recipients.Any())
        {
			// The routine waits until the request callback fires. When there is no request
			// wrapper, the send counts as failed at once.
			bool wait = true;
			bool lifeSent = true;
			
			if (MonoSingleton<CharmKingRequestWrapper>.Instance != null)
			{
				MonoSingleton<CharmKingRequestWrapper>.Instance.SendRequest(recipients, "life_gift", (bool sent) =>
				{
					wait = false;
					lifeSent = sent;
				});
			}
			else
			{
				Log.Warning("CKUP-3445 bug trap, SendLivesDialog");
				wait = false;
				lifeSent = false;
			}
			
			while (wait)
			{
				yield return null;
			}

			// Only a successful send records the count and leaves the dialog. On failure the
			// dialog stays open with the selection unchanged.
			if (lifeSent)
			{
				CharmKingRequestWrapper.OnLifeSent(recipients.Count);
				UIAssistant.main.ShowPreviousDialog();
			}
        }
        
        // Yield once so OnSend has stored this routine before the guard is cleared.
        yield return null;
        sendingRoutine = null;
	}
}
