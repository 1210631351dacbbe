/*
 * Shows the announcement for a skinnable limited-time level event. ShowScreen takes the event and
 * a close callback from its input, builds icons for one chosen reward set, switches between the
 * regular and completed views, and fills the target description with the event's level count. The
 * static ShowEventAnnouncement only forwards to SkinnableLimitedTimeLevelEvent.
 */
using System;
using SharedCore;
using System.Collections.Generic;
using I2.Loc;
using TMPro;
using UnityEngine;
/// <summary>
/// ' Announcement ' dialog screen.
/// Show this screen when event has start and  wait until player click on the 'Let's go!' button
///  ShowEventAnnouncement(Action SequenceComplete) method : show the screen. Call a params SequenceComplete when screen window has closed
/// </summary>
public class SLTLEAnnouncementDialog : OPEGameEventMapDialog
{
	public const string DialogName = "SLTLEannounceDialog";

	public GameObject[] ActiveOnRegularView;
	public GameObject[] ActiveOnPerfectedView;
	public GameObject[] ActiveOnCompleteView;

	[Header("Buttons")]
	[Space]
	public FrameGatedButton LetsGoButton;
	public TextMeshProUGUI AnnouncementTargetDescripion;
	public FrameGatedButton CloseButton;

	private SkinnableLimitedTimeLevelEvent _ltle;

	/// <summary>
	/// Casts _activeEvent on first use and keeps the result; an explicit cast throws if the event
	/// is of another type.
	/// </summary>
	private SkinnableLimitedTimeLevelEvent ltle
	{
		get
		{
			if (_ltle == null)
			{
				_ltle = (SkinnableLimitedTimeLevelEvent)_activeEvent;
			}
			return _ltle;
		}
	}


	public bool IsCompleted { get { return ltle.IsEventCompleted(); } }

	protected void Awake()
	{
		if(LetsGoButton)
			LetsGoButton.IsOnceClickButton = true;
		if (CloseButton)
			CloseButton.IsOnceClickButton = true;
	}


	public static void ShowEventAnnouncement(Action SequenceComplete = null)
	{
		SkinnableLimitedTimeLevelEvent.ShowEventAnnouncement(SequenceComplete);
	}

	/// <summary>
	/// input[1] is read inside the try, so a single-element input throws, is logged, and returns
	/// before any view is built. With null input the method logs and still builds the view from
	/// whatever _activeEvent already holds.
	/// </summary>
	public override void ShowScreen(params object[] input)
	{
		if (input != null)
		{
			if (input.Length > 0 && input[0] != null)
			{
				try
				{
					_activeEvent = input[0] as SkinnableLimitedTimeLevelEvent;
					ScreenOnClosed = input[1] as Action;
				}
				catch (Exception e)
				{
					Debug.LogException(e);
					return;
				}
			}
			if (_activeEvent == null)
			{
				Debug.LogError("SLTLEAnnouncementDialog Can't get data to show the view for NULL event. Show the default view");
				return;
			}
		}
		else
		{
			Debug.LogError("SLTLEAnnouncementDialog Can't get data to show the view for NULL event. Show the default view");
		}

		SetRewardBlock();
		SetProgressLabels();

		OnLocalizeDescriptionText();
	}

	public override void SetRewardBlock()
	{
		// Icons from an earlier showing are removed first, so a completed event ends up with none.
		RemoveOldIcons();
		if (IsEventComplete == true)
		{
			if (RewardDescriptionText)
			{
				RewardDescriptionText.gameObject.SetActive(false);
			}
			Debug.Log("Event is complete");
			return;
		}


		if (RewardDescriptionText)
		{
			RewardDescriptionText.gameObject.SetActive(true);
		}

		var ltle = _activeEvent as SkinnableLimitedTimeLevelEvent;
		// The first -1 entry wins at once; otherwise the entry with the highest unlock level wins,
		// and the earlier one wins a tie. Example: [3, 7, 5] picks index 1, and [3, -1, 9] also
		// picks index 1.
		int maximumIndex = -1;
		int maxLevel = -1;
		for (int i = 0; i < ltle.RewardsReachedLevelUnlocks.Count; ++i)
		{
			if (ltle.RewardsReachedLevelUnlocks[i] == -1)
			{
				maximumIndex = i;
				break;
			}

			if (ltle.RewardsReachedLevelUnlocks[i] > maxLevel)
			{
				maxLevel = ltle.RewardsReachedLevelUnlocks[i];
				maximumIndex = i;
			}
		}

		_currentReward = new KeyValuePair<int, List<RewardData>>(maximumIndex, _activeEvent.Rewards[maximumIndex]);

		if (_currentReward.Value != null && RewardsRoot != null)
		{
			for (int i = 0; i < _currentReward.Value.Count; i++)
			{
				var rewardIconObject = Instantiate(RewardPrefab, RewardsRoot);
				// A failed instantiation skips only that icon, and the remaining rewards are still
				// shown.
				if (rewardIconObject == null)
				{
					Debug.LogError("Can't instantiate reward icon prefab");
					continue;
				}

				var rewardIcon = rewardIconObject.GetComponent<GenericRewardItem>();
				rewardIcon.SetItem(_currentReward.Value[i]);
				rewardIcon.gameObject.SetActive(true);
				_currentRewardIcons.Add(rewardIcon);
			}
		}
		else
		{
			Debug.LogError(string.Format("Reward parse diplay error in SLTLEAnnouncementDialog." +
				" _currentReward == {0} and RewardsRoot == {1}", (_currentReward.Value == null), (RewardsRoot == null)));
		}
	}

	public void SetProgressLabels()
	{
        //timer may be null if this dialog is coming off of close to done dialog, in which case
        //it's already handled the timer
        if(Timer != null)
		    Timer.gameObject.SetActive(!IsCompleted);
		// Regular and completed objects get opposite states; null entries are skipped.
		for (int i = 0; i < ActiveOnRegularView.Length; i++)
		{
			if (ActiveOnRegularView[i] != null)
			{
				ActiveOnRegularView[i].SetActive(!IsCompleted);
			}
		}


		for (int i = 0; i < ActiveOnCompleteView.Length; i++)
		{
			if (ActiveOnCompleteView[i] != null)
			{
				ActiveOnCompleteView[i].SetActive(IsCompleted);
			}
		}
	}


	public void OnCloseClick()
	{
		// Close and Claim both just return to the previous dialog.
		UIAssistant.Instance.ShowPreviousDialog();
	}

	public void OnClaimClicked()
	{
		UIAssistant.Instance.ShowPreviousDialog();
	}

	public void OnOkButtonClicked()
	{
		if (_activeEvent != null)
		{
			// Requests the event map only when an event was set.
			Messenger.Broadcast(MessengerEvents.GameFlow.SLTLEMapLoadReguest);
		}
	}

	public void OnLocalizeDescriptionText()
	{
		// 999 is shown when the event or its level list is missing.
		int targetLevel = 999;
		if(_activeEvent == null || _activeEvent.Levels == null)
		{
			Debug.LogError("SCC _activeEvent == null " + (_activeEvent == null) + " || _activeEvent.Levels == null");
		}
		else
		{
			targetLevel = _activeEvent.Levels.Count;
		}
		
		string formattedDescription = string.Empty;
	
		var locObject = AnnouncementTargetDescripion.gameObject.GetComponent<Localize>();
		// The translated term's "{0}" is replaced by the level count, so 12 levels turn "{0}" into
		// "12". Without a Localize component the text is left unchanged.
		if (locObject != null)
		{
			// Get term translation
			string description = I2.Loc.LocalizationManager.GetTermTranslation(locObject.Term);
			AnnouncementTargetDescripion.text = description.Replace("{0}", "" + targetLevel);
		}
        

	}
}
