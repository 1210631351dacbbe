/*
 * Renders one message-center row from a FacebookAssistant.Request: its avatar, its localized text,
 * and an icon animation chosen by request type. Refresh runs on enable, on language change, and
 * when the scroller asks while the tile is active; OnAccept hands the row's request back to
 * parentDialog.
 */
using System;
using EnhancedUI.EnhancedScroller;
using SharedCore;
using TMPro;
using UnityEngine;

public class MessagesTile : EnhancedScrollerCellView
{
	public FacebookAssistant.Request data;
	public TextMeshProUGUI messageText;
	public PlayerAvatar avatar;
	public Sprite avatarKing;
	public Animator iconAnimator;
	public MessagesDialog parentDialog;

	protected override void OnEnable()
	{
		Refresh();
		CkLocalizationManager.OnLanguageChanged += Refresh;
	}

	void OnDisable()
	{
		CkLocalizationManager.OnLanguageChanged -= Refresh;
	}

	public override void RefreshCellView()
	{
		// Inactive tiles skip this step, and OnEnable refreshes them once they are shown.
		if (gameObject.activeInHierarchy)
		{
			Refresh();
		}
	}

	protected override void Refresh()
	{
		if (data == null)
		{
			Log.Warning("MessagesTile : EnhancedScrollerCellView Refresh() data is null");
		}

		// LOCAL rows are bonus lives, so they show avatarKing instead of a friend's avatar.
		if (data != null && data.SenderFacebookId == "LOCAL")
		{
			avatar.IsPlayer = false;
			avatar.friendPlaceholder = avatarKing;
			// name here is the request's sender name.
			messageText.text = I2.Loc.ScriptLocalization.PRIZE_BOX_LIFE_GIFT_TEXT.Replace("{[NAME]}", data.Name);
		}
		else if(data != null)
		{
			avatar.uid = data.SenderFacebookId;
			// Friend rows need both the data type and the sender name to build their text;
			// otherwise the previous text stays.
			if (!String.IsNullOrEmpty(data.Data) && !string.IsNullOrEmpty(data.Name))
			{
				messageText.text = CkLocalizationManager.GetRequestMessageForType(data.Data, data.Name);
			}
			else
			{
				Log.Warning("MessagesTile : EnhancedScrollerCellView Refresh() data is null or not ready");
			}
		}
		else
		{
			Log.Warning("MessagesTile : EnhancedScrollerCellView Refresh() data is null");
		}

		avatar.Refresh();

		if (!iconAnimator.gameObject.activeInHierarchy)
		{
			Debug.LogError("Icon Animator Is Not Active");
		}

		// Icon types are 0 default, 1 life_gift, 2 unlock_request and 3 unlock_gift, matched by
		// substring in that order, so life_request rows get 0.
		int type = 0;
		if (data != null && !String.IsNullOrEmpty(data.Data))
		{
			if (data.Data.Contains("life_gift"))
			{
				type = 1;
			}
			else if (data.Data.Contains("unlock_request"))
			{
				type = 2;
			}
			else if (data.Data.Contains("unlock_gift"))
			{
				type = 3;
			}
		}

		iconAnimator.SetInteger("Type", type);
		iconAnimator.SetTrigger("Refresh");
	}

	public void OnAccept()
	{
		ReferenceValue<bool> done = new SharedCore.ReferenceValue<bool>();
		// done is a fresh flag; the dialog removes the request from its cache and grants lives.
		parentDialog.OnAcceptRequest(data, done);
	}
}
