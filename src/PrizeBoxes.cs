/*
 * Lets the player buy a Bitty or Fancy prize box with cherries. BuyIt compares the configured
 * price with the balance. If the balance is short, it turns off the particle effects and shows a
 * notice, and the effects return when an OnGenericDialogClosed message arrives. Otherwise it picks
 * a reward set by weight, registers an analytics monitor and starts RewardAssistant's chest flow.
 * That flow's completion callback deducts the price and hides the related dialogs. The popup's
 * first input, if present, sets the source that is recorded with purchases and forwarded to the
 * PrizeBox component.
 */
using System;
using System.Collections.Generic;
using JALDATIX;
using I2.Loc;
using UnityEngine;

public class PrizeBoxes : DialogPanel
{
	public GameObject[] particleFX;

	public PrizeBox PrizeBoxComponent;
	
	public PrizeBox.PrizeBoxSource PrizeBoxDialogSource = PrizeBox.PrizeBoxSource.QuestDialog;
	
	private bool parliclesOn = true;
	
	public override void ShowScreen(params object[] input)
	{
		base.ShowScreen(input);
		try
		{
			// A wrong-typed input throws on the cast and is only logged, which leaves the previous
			// source in place.
			if (input.Length > 0)
			{
				this.PrizeBoxDialogSource = (PrizeBox.PrizeBoxSource)input[0];
				if (this.PrizeBoxComponent != null)
				{
					this.PrizeBoxComponent.PrizeBoxDialogSource = this.PrizeBoxDialogSource;
				}
			}
		}
		catch (Exception ex)
		{
			Debug.LogException(ex);
		}
	}

	private void OnEnable()
	{
		SharedCore.Messenger.AddListener("OnGenericDialogClosed", new System.Action(this.OnDialogClosed));
	}

	private void OnDisable()
	{
		// Removing with a new delegate for the same method works because delegate equality
		// compares target and method.
		SharedCore.Messenger.RemoveListener("OnGenericDialogClosed", new System.Action(this.OnDialogClosed));
	}

	public void OnFancyButtonBuy()
	{
		this.BuyIt(PrizeBoxType.PrizeBoxBuyFancyBox, PrizeBox.Type.Fancy);
	}

	public void OnBittyButtonBuy()
	{
		this.BuyIt(PrizeBoxType.PrizeBoxBuyBittyBox, PrizeBox.Type.Bitty);
	}

	private void BuyIt(PrizeBoxType typ, PrizeBox.Type type)
	{
		int price = MonoSingleton<Config>.Instance.GetPrizeBoxData(type).price;
		// The balance is checked here but only reduced inside the flow's completion callback.
		if (MonoSingleton<ApiManager>.Instance.CherryBalance < price)
		{
			this.EnableParticleFX(false);
			StandardDialog.Show(LocalizationManager.GetTermTranslation("NOT_ENOUGH_CHERRY_TITLE"), LocalizationManager.GetTermTranslation("NOT_ENOUGH_CHERRY_DESC"), false, "OK", null, null, new object[0]);
		}
		else
		{
			List<RewardData> reward = this.GetReward(type);
			PrizeBoxEventMonitor.PrizeBoxEventArgs args = PrizeBoxEventMonitor.PrizeBoxEventArgs.Create(type, reward, price, this.PrizeBoxDialogSource);
			MonoService<AnalyticsAssistant>.Instance.RegisterEventMonitor<PrizeBoxEventMonitor>(args);
			MonoService<RewardAssistant>.Instance.RunChestRewardFlow(typ, reward, RewardAssistant.RewardMoment.RewardOnButtonClick, true, delegate
			{
				// The closure captures price, so the amount deducted is the one read at purchase
				// time.
				MonoSingleton<ApiManager>.Instance.CherryBalance -= price;
				UIAssistant.Instance.HideDialog("RewardPopup", false, true);
				if (typ == PrizeBoxType.PrizeBoxBuyBittyBox)
				{
					UIAssistant.Instance.HideDialog("BuyBittyBoxDialog", false, true);
				}
				else
				{
					UIAssistant.Instance.HideDialog("BuyFancyBoxDialog", false, true);
				}
				// RewardPopup is hidden both before and after the purchase dialog.
				UIAssistant.Instance.HideDialog("RewardPopup", false, true);
			});
		}
	}

	public override void Close()
	{
		UIAssistant.Instance.HideDialog(name, false, true);
	}

	private void EnableParticleFX(bool on)
	{
		if (this.particleFX != null && this.particleFX.Length > 0)
		{
			for (int i = 0; i < this.particleFX.Length; i++)
			{
				if (this.particleFX[i] != null)
				{
					this.particleFX[i].SetActive(on);
				}
			}
		}
		// Records the state so OnDialogClosed re-enables the effects only when they were turned
		// off.
		this.parliclesOn = on;
	}

	public void OnDialogClosed()
	{
		if (!this.parliclesOn)
		{
			this.EnableParticleFX(true);
		}
	}

	/// <summary>
	/// Weighted pick, for example: weights 1 and 3 total 4, and a roll of 2.5 passes set 0
	/// (cumulative 1) and stops at set 1 (cumulative 4 &gt; 2.5), so set 1 wins 75% of the time.
	/// </summary>
	private List<RewardData> GetReward(PrizeBox.Type type)
	{
		bool useWeights = true;
		PrizeBoxData prizeBoxData = MonoSingleton<Config>.Instance.GetPrizeBoxData(type);
		int count = MonoSingleton<Config>.Instance.GetPrizeBoxData(type).RewardSets.Count;
		int setIndex = UnityEngine.Random.Range(0, count);
		if (useWeights)
		{
			float totalWeight = 0f;
			for (int i = 0; i < count; i++)
			{
				totalWeight += prizeBoxData.RewardSets[i].weight;
			}
			float roll = UnityEngine.Random.value * totalWeight;
			int weightedIndex = 0;
			float cumulativeWeight = 0f;
			for (; weightedIndex < count; weightedIndex++)
			{
				cumulativeWeight += prizeBoxData.RewardSets[weightedIndex].weight;
				if (cumulativeWeight > roll)
				{
					break;
				}
			}
			setIndex = weightedIndex;
			// The clamp covers a roll that no cumulative sum exceeds, for example all weights zero
			// with a roll of 0, which leaves the index at count.
			if (setIndex >= count)
			{
				setIndex = count - 1;
			}
			Debug.LogFormat("<color=green> PrizeBoxes.cs GetReward() using weights, numSets=" + count + "  result=" + setIndex + " </color>", new object[0]);
		}
		return prizeBoxData.RewardSets[setIndex].Rewards;
	}
}
