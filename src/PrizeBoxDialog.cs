/*
 * Drives a prize box popup whose dialog name is the PrizeBoxType's name. Show checks that
 * UIAssistant has that dialog and opens it with the close callback and the name; otherwise it runs
 * the callback at once and logs an error. The claim button fires an animator trigger and a delayed
 * sound. OnShowRewardAnimation runs the callback and OnHideChestScreen hides the popup by its
 * stored name. The callback is cleared after first use, so disabling cannot run it again.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PrizeBoxDialog : DialogPanel
{
	protected Action _onClosed;

	public string _prizeBoxName;

	public Animator ScreenAnimator;

	public Animator Animator3D;

	[Header("Sounds")]
	[Space]
	public float soundsVolume = 1f;

	public float playSoundAfterDelay = 0.5f;

	public string OnClaimSound = "FancyChestOpen";

	public string ClaimButtonTriggerName = "Claim";

	/// <summary>
	/// Maps the chest states of map buttons to the prize box type to show.
	/// </summary>
	public static Dictionary<MapLevelButton.State, PrizeBoxType> MapStateToRewardDialog = new Dictionary<MapLevelButton.State, PrizeBoxType>
	{
		{
			MapLevelButton.State.CHEST_BRONZE,
			PrizeBoxType.PrizeBoxChestBronze
		},
		{
			MapLevelButton.State.CHEST_SILVER,
			PrizeBoxType.PrizeBoxChestSilver
		},
		{
			MapLevelButton.State.CHEST_GOLD,
			PrizeBoxType.PrizeBoxChestGold
		}
	};

	protected override void Awake()
	{
		base.Awake();
		// Falls back to an Animator on the same object when none is assigned.
		if (this.ScreenAnimator == null)
		{
			this.ScreenAnimator = GetComponent<Animator>();
		}
	}
	
	public override void ShowScreen(params object[] input)
	{
		if (input != null && input.Length > 0)
		{
			// Order matches Show: the callback first, then the dialog name that Hide uses later.
			this._onClosed = (input[0] as Action);
			this._prizeBoxName = (input[1] as string);
		}
	}

	protected override void OnDisable()
	{
		base.OnDisable();
		if (this._onClosed != null)
		{
			this._onClosed();
			this._onClosed = null;
		}
	}

	public static void Show(PrizeBoxType prizeBoxType, bool isOverlay = true, Action onClosed = null)
	{
		string s = prizeBoxType.ToString();
		if (UIAssistant.main.HasDialog(s))
		{
			// Callback and name are passed in the order ShowScreen reads them.
			UIAssistant.main.ShowPopup(s, onClosed, s);
		}
		else
		{
			if (onClosed != null)
			{
				// Called even though no popup opens, so the caller's flow still continues.
				onClosed();
			}
			Log.Error(s + " not registered with UIAssistant. Please add " + s + " in UIAssistant prefab");
		}
	}

	public void OnClaimButtonClick()
	{
		Log.Message("OnClaimButtonClick() " + base.gameObject.name);
		this.ScreenAnimator.SetTrigger(this.ClaimButtonTriggerName);
		this.OnPlayOpenSound();
	}

	public void OnShowRewardAnimation()
	{
		if (this._onClosed != null)
		{
			this._onClosed();
			this._onClosed = null;
		}
	}

	public void OnHideChestScreen()
	{
		this.Hide();
	}

	public void Hide()
	{
		UIAssistant.main.HidePopup(this._prizeBoxName);
	}

	public void OnPlayOpenSound()
	{
		// Delayed by playSoundAfterDelay seconds and played at soundsVolume.
		MonoService<AudioAssistant>.Instance.ShotDelay(this.OnClaimSound, this.playSoundAfterDelay, this.soundsVolume, 1);
	}
}
