/*
 * Runs the message-center list, where each cached friend request and each pending bonus life gets
 * its own scroller row, optionally preceded by a header row. Enabling the dialog subscribes to
 * update messages, caches row heights, and waits for any running Facebook request fetch before it
 * updates the counter and reloads the list. Accepting one row or all rows removes requests, grants
 * lives, may send life gifts back through CharmKingRequestWrapper, and then refreshes and saves
 * user data. Static helpers track whether unseen messages exist using a cached flag that
 * ResetSeenValues clears and MarkMessagesAsSeen sets to false.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using EnhancedUI.EnhancedScroller;
using SharedCore;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class MessagesDialog : MonoBehaviour, IEnhancedScrollerDelegate
{
	public const int LivesPerFacebookGiftAmount = 1;
	public EnhancedScroller scroll;
	public MessagesTile prefab;
	public TextMeshProUGUI counter;
	public MessagesTileStatic HeaderPrefab;
	private float _preferredHeight;
	private float _preferredHeightHeader;

	public bool ShowFBHeader()
	{
		return SocialScreenDialog.IsFBConnectedView();
	}

	/// <summary>
	/// Returns 1 when ShowFBHeader is false, which adds an extra row at index 0 that uses
	/// HeaderPrefab, and 0 otherwise. GetNumberOfCells, GetCellViewSize and GetCellView all shift
	/// their indexes by this value.
	/// </summary>
	public int GetOffset()
	{
		return ShowFBHeader() ? 0 : 1;
	}

	public void BonusLivesUpdated()
	{
		// Reassigning Delegate flags the scroller to reload its rows, and clearing the seen cache
		// makes AnyUnseenMessages recompute from the new data.
		scroll.Delegate = this;
		ResetSeenValues();
	}

	void OnEnable()
	{
		// Both update messages route to the same handler; each listener added here is removed in
		// OnDisable so a hidden dialog does not react.
		Messenger.AddListener("BonusLivesUpdated", BonusLivesUpdated);
		Messenger.AddListener("UserData.OnCachedRequestsAdded", BonusLivesUpdated);
		scroll.Delegate = this;
		counter.text = TotalMessages().ToString();
		// Row heights are read once from the prefabs here, before GetCellViewSize needs them.
		_preferredHeight = prefab.GetComponent<LayoutElement>().preferredHeight;
		_preferredHeightHeader = HeaderPrefab.GetComponent<LayoutElement>().preferredHeight;
		// Passing false starts no new Facebook fetch; it only waits for a fetch already running
		// before updating the counter.
		Refresh(false);
	}

	void OnDisable()
	{
		Messenger.RemoveListener("BonusLivesUpdated", BonusLivesUpdated);
		Messenger.RemoveListener("UserData.OnCachedRequestsAdded", BonusLivesUpdated);
	}

	void Refresh(bool pollForChanges = true)
	{
		StartCoroutine(RefreshRoutine(pollForChanges));
	}

	private System.Collections.IEnumerator RefreshRoutine(bool pollForChanges = true)
	{
		// Polling shows the blocking overlay, which OIPController handles through ShowOIPCommand,
		// for the whole fetch and the transfer that follows it.
		if (pollForChanges)
		{
			Messenger.Broadcast("ShowOIPCommand");

			MonoService<FacebookAssistant>.Instance.GetAppRequests();
			while (MonoService<FacebookAssistant>.Instance.GettingAppRequests)
			{
				yield return null;
			}

			yield return null;

			while (FBBridge.TransferInProgress)
			{
				yield return null;
			}

			Messenger.Broadcast("HideOIPCommand");
		}
		else
		{
			while (MonoService<FacebookAssistant>.Instance.GettingAppRequests || FBBridge.TransferInProgress)
			{
				yield return null;
			}
		}

		// The counter and the list update only after both waits finish, so they reflect the
		// fetched requests.
		counter.text = TotalMessages().ToString();
		scroll.Delegate = this;
	}

	/// <summary>
	/// Cached result of AnyUnseenMessages; null means it has not been computed yet.
	/// </summary>
	private static bool? AnySeenCached = null;

	public static void ResetSeenValues()
	{
		AnySeenCached = null;
	}

	public static bool AnyUnseenMessages()
	{
		// Only a cached true short-circuits; a cached false is recomputed on every call, so new
		// requests are noticed without a reset.
		if (AnySeenCached.HasValue && AnySeenCached.Value)
		{
			return AnySeenCached.Value;
		}

		// More bonus lives than were last marked seen counts as unseen, for example 3 bonus lives
		// against a GameRequestsSeen of 2.
		if (MonoSingleton<ApiManager>.Instance.UserData.BonusLivesForMessenger > MonoSingleton<ApiManager>.Instance.UserData.GameRequestsSeen)
		{
			AnySeenCached = true;
			return AnySeenCached.Value;
		}

		// Otherwise, any cached request whose RequestId is not in seenRequests counts as unseen.
		for (var i = 0; i < MonoSingleton<ApiManager>.Instance.UserData.cachedRequests.Count; i++)
		{
			if (!MonoSingleton<ApiManager>.Instance.UserData.seenRequests.Contains(MonoSingleton<ApiManager>.Instance.UserData.cachedRequests[i].RequestId))
			{
				AnySeenCached = true;
				break;
			}
		}

		if (!AnySeenCached.HasValue)
		{
			AnySeenCached = false;
		}
		return AnySeenCached.Value;
	}

	public static void MarkMessagesAsSeen()
	{

		// seenRequests is rebuilt from the current cache, so ids of requests that are no longer
		// cached are dropped.
		MonoSingleton<ApiManager>.Instance.UserData.seenRequests.Clear();
		for (int i = 0; i < MonoSingleton<ApiManager>.Instance.UserData.cachedRequests.Count; i++)
		{
			MonoSingleton<ApiManager>.Instance.UserData.seenRequests.Add(MonoSingleton<ApiManager>.Instance.UserData.cachedRequests[i].RequestId);
		}

		MonoSingleton<ApiManager>.Instance.UserData.GameRequestsSeen= MonoSingleton<ApiManager>.Instance.UserData.BonusLivesForMessenger;

		AnySeenCached = false;

		MonoSingleton<ApiManager>.Instance.SaveLocal();

	}

	public static int TotalMessages()
	{
		// Each bonus life is its own row, in addition to each cached request.
		return MonoSingleton<ApiManager>.Instance.UserData.cachedRequests.Count + MonoSingleton<ApiManager>.Instance.UserData.BonusLivesForMessenger;
	}

	#region IEnhancedScrollerDelegate implementation           

	public int GetNumberOfCells(EnhancedScroller scroller)
	{
		// Example: 2 cached requests and 3 bonus lives with an offset of 1 give 6 rows.
		return TotalMessages() + GetOffset();
	}

	public float GetCellViewSize(EnhancedScroller scroller, int dataIndex)
	{
		int offset = GetOffset();
		if (offset > 0 && dataIndex == 0)
		{
			return _preferredHeightHeader;
		}
		return _preferredHeight;
	}

	public EnhancedScrollerCellView GetCellView(EnhancedScroller scroller, int dataIndex, int cellIndex)
	{

		MessagesTile cellView;
		int offsetedDataIndex = dataIndex;
		int offset = GetOffset();
		// Continuing the example, dataIndex 0 is the header row and gets offsetedDataIndex -1.
		// dataIndex 1 and 2 map to cached requests 0 and 1. dataIndex 3 to 5 map to 2 to 4, which
		// lie past the cache, so those rows get a local life-gift placeholder.
		if (offset > 0 && offsetedDataIndex == 0)
		{
			offsetedDataIndex -= offset;
			cellView = (MessagesTile)scroller.GetCellView(HeaderPrefab, string.Empty);
		}
		else
		{
			offsetedDataIndex -= offset;
			cellView = (MessagesTile)scroller.GetCellView(prefab, dataIndex.ToString());
		}

		if (offsetedDataIndex >= 0 && offsetedDataIndex < MonoSingleton<ApiManager>.Instance.UserData.cachedRequests.Count)
		{
			cellView.data= MonoSingleton<ApiManager>.Instance.UserData.cachedRequests[offsetedDataIndex];
		}
		else
		{
			// Placeholder rows use sender LOCAL and data life_gift, and AcceptRequest treats that
			// pair as a bonus life.
			cellView.data = new FacebookAssistant.Request("LOCAL", string.Empty, "life_gift", "King", string.Empty);
		}
		cellView.parentDialog = this;
		cellView.RefreshCellView();
		return cellView;
	}

	public EnhancedScrollerCellView GetCellViewHeader(EnhancedScroller scroller)
	{
		MessagesTileStatic cellView = (MessagesTileStatic)scroller.GetCellView(HeaderPrefab, string.Empty);
		cellView.parentDialog = this;
		cellView.RefreshCellView();
		return cellView;
	}
	#endregion

	public void OnAcceptRequest(FacebookAssistant.Request request, SharedCore.ReferenceValue<bool> done, bool refreshAfterDone = true)
	{
		// The request leaves the cache before AcceptRequest runs, whichever branch it then takes.
		MonoSingleton<ApiManager>.Instance.UserData.RemoveCachedRequest(request.RequestId);
		AcceptRequest(request);
	}

	void RefreshAndSave()
	{
		// Starts a fresh Facebook poll with the overlay, reloads the rows at once from current
		// data, then persists user data.
		Refresh(true);
		scroll.ReloadData();
		MonoSingleton<ApiManager>.Instance.SaveLocal();
	}

	void AcceptRequest(FacebookAssistant.Request request)

	{
		// A local bonus-life row spends one bonus life for one real life. A LOCAL life_gift row
		// seen when the bonus count is already 0 falls through to the next branch, because its
		// data still contains life_gift.
		if (request.Data == "life_gift" && request.SenderFacebookId == "LOCAL" && MonoSingleton<ApiManager>.Instance.UserData.BonusLivesForMessenger > 0)
		{
			MonoSingleton<ApiManager>.Instance.UserData.BonusLivesForMessenger--;
			MonoSingleton<ApiManager>.Instance.GainLife(LivesPerFacebookGiftAmount);
            RefreshAndSave();
        }
		else if (request.Data.Contains("life_request") ||
		         request.Data.Contains("life_gift"))
		{
			// 1. check to see if we need to throttle the request
			// 2. pull up request prompt if we are not throttled
			// 3. give the lives on a successful send

			if (!MonoSingleton<CharmKingRequestWrapper>.Instance.IsExcluded(request.SenderFacebookId,
				    "life_gift"))
			{
				// When the sender is not excluded, a life gift is sent back, and the life for this
				// accepted request is granted only in the callback once the send succeeds.
				var userIds = new List<string>() { request.SenderFacebookId };
				CharmKingRequestWrapper.RequestSource = FacebookRequestEventMonitor.FacebookRequestSource.MessageCenter;
				if (MonoSingleton<CharmKingRequestWrapper>.Instance != null)
				{
					MonoSingleton<CharmKingRequestWrapper>.Instance.SendRequest(userIds, "life_gift",
					(bool sent) =>
					{
						if (sent)
						{
							MonoSingleton<ApiManager>.Instance.GainLife(LivesPerFacebookGiftAmount);
							CharmKingRequestWrapper.OnLifeSent.Invoke(userIds.Count);
							RefreshAndSave();
						}
					});
				}
				else
				{
					Log.Warning(
						"CKUP-3445 bug trap, MessagesDialog");
				}
			}
			else
			{
				// When the sender is excluded from life_gift sends, the life is granted without
				// sending anything.
				MonoSingleton<ApiManager>.Instance.GainLife(LivesPerFacebookGiftAmount);
				RefreshAndSave();
			}

			// Gift acceptances log a Collect analytics event whether or not a gift was sent back;
			// life_request rows log nothing here.
			if (request.Data.Contains("life_gift"))
			{
				MonoService<AnalyticsAssistant>.Instance.RegisterEventMonitor<FacebookRequestEventMonitor>(new object[]
				{
					FacebookRequestEventMonitor.FacebookEventArgs.Create(CharmKingEventMonitor.EventActionType.Collect,
						FacebookRequestEventMonitor.FacebookRequestType.NA, FacebookRequestEventMonitor.FacebookRequestSource.NA, 0, 0)
				});
			}
		}
		else
		{
			// Any other request type still grants one life.
			MonoSingleton<ApiManager>.Instance.GainLife(LivesPerFacebookGiftAmount);
			RefreshAndSave();
		}
	}

	public void OnAcceptAllRequests()
	{
		OnAcceptAllRequestsRoutine();
	}

	void OnAcceptAllRequestsRoutine()
	{
		// Bonus lives are granted one at a time and the loop stops early when GainLife returns 0,
		// yet the bonus count is set to zero either way.
		if (MonoSingleton<ApiManager>.Instance.UserData.BonusLivesForMessenger > 0)
		{
			for (int i = 0; i < MonoSingleton<ApiManager>.Instance.UserData.BonusLivesForMessenger; i++)
			{
				int lives = MonoSingleton<ApiManager>.Instance.GainLife(LivesPerFacebookGiftAmount);
				if (lives == 0)
				{
					break;
				}
			}

			MonoSingleton<ApiManager>.Instance.UserData.BonusLivesForMessenger = 0;
			RefreshAndSave();
		}

		if (MonoSingleton<ApiManager>.Instance.UserData.cachedRequests.Count == 0)
		{
			return;
		}

		// Snapshot copy, so requests.Count stays valid after cachedRequests is cleared in the
		// callback.
		var requests = MonoSingleton<ApiManager>.Instance.UserData.cachedRequests.ToList();
		var friendGiftCount = 0;


		var sendRequestList = new List<string>();
		// Each sender appears once in the send list, and friendGiftCount counts only senders whose
		// first cached request is a life_gift. Example: A gift, A request and B request give [A,
		// B] with a count of 1, and GainLife(3) on success.
		foreach (var item in requests)
		{
			if (!sendRequestList.Contains(item.SenderFacebookId))
			{
				sendRequestList.Add(item.SenderFacebookId);
				if (item.Data == "life_gift")
				{
					friendGiftCount++;
				}
			}
		}

		CharmKingRequestWrapper.RequestSource = FacebookRequestEventMonitor.FacebookRequestSource.MessageCenter;
		MonoSingleton<CharmKingRequestWrapper>.Instance.SendRequest(sendRequestList, "life_gift",
		(bool sent) =>
		{
			if (sent)
			{
				// Lives are granted per request, not per unique sender.
				MonoSingleton<ApiManager>.Instance.GainLife(requests.Count);
				for (int i = 0; i < friendGiftCount; i++)
				{
					MonoService<AnalyticsAssistant>.Instance.RegisterEventMonitor<FacebookRequestEventMonitor>(new object[]
					{
						FacebookRequestEventMonitor.FacebookEventArgs.Create(CharmKingEventMonitor.EventActionType.Collect,
							FacebookRequestEventMonitor.FacebookRequestType.NA, FacebookRequestEventMonitor.FacebookRequestSource.NA, 0, 0)
					});
				}

				CharmKingRequestWrapper.OnLifeSent.Invoke(sendRequestList.Count);
				// The cache is cleared only when the send succeeds; otherwise the requests stay in
				// it.
				MonoSingleton<ApiManager>.Instance.UserData.cachedRequests.Clear();
				Messenger.Broadcast("UserData.OnCachedRequestRemoved");
				RefreshAndSave();
			}
		});
	}

	static public void UIAssistantShow()
	{
		// Without connectivity, an error dialog is shown instead of the messages dialog.
		if (Application.internetReachability == NetworkReachability.NotReachable)
		{
			StandardDialog.Show(
				CkLocalizationManager.OopsTerm,
				CkLocalizationManager.InternetConnectionErrorTerm,
				false, "OK", null, null);
		}
		else
		{
			UIAssistant.main.ShowDialog("MessagesDialog");
		}

	}
}
