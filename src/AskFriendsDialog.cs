/*
 * Builds the friend picker each time the dialog is enabled and sends a "life_request" to the
 * friends the player selects. Friends that CharmKingRequestWrapper excludes for that request type
 * are left out of the list, and every other friend starts unselected. Sending runs as a coroutine
 * that waits for the wrapper's callback before deciding whether to go back to the previous dialog.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;

public class AskFriendsDialog : FriendSelectionDialog {
	public TMP_InputField searchInputField;

	void OnEnable() {
		var data = new List<FriendSelectionData>();
		foreach (var pair in MonoService<FacebookAssistant>.Instance.GetAllFriends()) {
			// Excluded friends never reach Refresh, so they cannot be picked or sent a request.
			if (MonoSingleton<CharmKingRequestWrapper>.Instance.IsExcluded (pair.Key, "life_request"))
				continue;
			
			var friendSelectionData = new FriendSelectionData();
			friendSelectionData.friend = pair.Value;
			friendSelectionData.isSelected = false;
			data.Add(friendSelectionData);
		}
		Refresh(data);
	}

	public void OnClearFilter() {
		searchInputField.text = string.Empty;
	}

	public void OnSend() {
		StartCoroutine (OnSendRoutine ());
	
	}

	IEnumerator OnSendRoutine()
	{
		var recipients = new List<string> ();
		foreach(var data in _friendList) {
			if (data.isSelected)
				recipients.Add (data.friend.FacebookId);
		}

		// The callback clears wait and sets close to whether the send succeeded; the loop below
		// yields one frame at a time until that happens.
		bool wait = true;
		bool close = true;
		CharmKingRequestWrapper.RequestSource = FacebookRequestEventMonitor.FacebookRequestSource.AskForLivesDialog;

        if (MonoSingleton<CharmKingRequestWrapper>.Instance != null)
        {
            MonoSingleton<CharmKingRequestWrapper>.Instance.SendRequest(recipients, "life_request", sent =>
            {
                wait = false;
                // On a failed send close is false, so the dialog stays open with the selection
                // intact.
                close = sent;
            });
        }
        else
        {
            // With no wrapper instance the dialog closes at once without sending.
            wait = false;
            close = true;
            Log.Warning("CKUP-3445 bug trap, AskFriendsDialog");
        }

		while (wait)
			yield return null;
		if (close)
			UIAssistant.main.ShowPreviousDialog ();
	}
}
