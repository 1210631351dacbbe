/*
 * Runs the paid extra-moves offer shown when a level runs out of moves. ParseOctopusData reads
 * whether escalation is on, then builds a list of priced tiers, each with extra rewards, from
 * config; GetCurrentTier returns null until that list has entries. TryToBuyCurrentTier either
 * sends the player to buy currency or charges the tier price, adds five moves, grants the tier
 * rewards, saves and moves to the next tier. Both level start and level end reset the tier index
 * to 0, so escalation lasts for one level.
 */
using System.Collections.Generic;
using SyleRex.TG;
using UnityEngine;
using SharedCore;

public class OutOfMovesAssistant : MonoService<OutOfMovesAssistant>
{
	/// <summary>
	/// Price is charged from the currency balance; AdditionalReward holds only the rewards enabled
	/// in config.
	/// </summary>
	public class TierData
	{
		public int Price;
		public List<RewardData> AdditionalReward;
	}

	private int _currentTierId;
	private bool _isEscalatingMovesEnabled;
	
	private List<TierData> _tiers = new List<TierData>();
	
	private string _featureRootPath = "features.extra_moves";
	private string _featureRootEscalatingPath = "features.extra_moves.escalating";
	private string _tiersPath = "features.extra_moves.escalating.tiers";

	/// <summary>
	/// Highest index probed, both for tiers and for the rewards inside each tier.
	/// </summary>
	private int _maxParse = 1000;

	protected override void Awake()
	{
		base.Awake();
		
		// The same method groups are removed in OnDestroy.
		Messenger.AddListener(SessionAssistantEvents.OnLevelStarted, ResetTier);
		Messenger.AddListener<bool>("SessionAssistant.LevelEndedEvent", OnLevelEnded);
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		
		Messenger.RemoveListener(SessionAssistantEvents.OnLevelStarted, ResetTier);
		Messenger.RemoveListener<bool>("SessionAssistant.LevelEndedEvent", OnLevelEnded);

	}

	/// <summary>
	/// Makes the assistant when no scene holds one.
	/// </summary>
	public static void ForceInitialize()
	{
		new GameObject(typeof(OutOfMovesAssistant).Name).AddComponent<OutOfMovesAssistant>();
	}

	public void ParseOctopusData()
	{
		_isEscalatingMovesEnabled = false;
		var result = TGConfig.TryGetBool(_featureRootEscalatingPath + ".enabled", out _isEscalatingMovesEnabled);

		if (result == false)
		{
			Debug.Log("features.extra_moves.escalating.enabled is not included in current config.");
		}

		ParseTiers();
	}

	private void ParseTiers()
	{
		_tiers.Clear();

		// Tiers are probed as 0, 1, 2 and so on. A missing enabled key or a missing price ends the
		// scan, and a disabled tier is skipped. _tiers stays packed: if config tiers 0 and 2 are
		// enabled, they become list entries 0 and 1.
		for (int i = 0; i < _maxParse; i++)
		{
			bool isEnabled = false;
			
			var tierPath = _tiersPath + "." + i;
			string rewardsPath = tierPath + ".pack";

			var tierData = new TierData();

			if (TGConfig.TryGetBool(tierPath + ".enabled", out isEnabled) == false)
			{
				break; //let's assume the last element cfg is here.
			}

			if (isEnabled == false)
			{
				continue; //tier is not enabled
			}

			if (TGConfig.TryGetInt(tierPath + ".price", out tierData.Price) == false)
			{
				break; //let's assume the last element cfg is here.
			}

			var additionalReward = new List<RewardData>();

			for (int k = 0; k < _maxParse; k++)
			{
				RewardData reward;
				// The reward scan stops at the first index with no reward data. A reward missing
				// its enabled flag is logged and still included.
				if (RewardData.TryGetRewardFromConfig(rewardsPath + "." + k, out reward) == false)
				{
					break;
				}

				bool enabled = false;
				if (TGConfig.TryGetBool(rewardsPath + "." + k + ".enabled", out enabled) == false)
				{
					Debug.LogError(" missing " + rewardsPath + "." + k + ".enabled in config. For reward " + reward);
					enabled = true;
				}

				if (enabled)
				{
					additionalReward.Add(reward);
				}
			}

			tierData.AdditionalReward = additionalReward;
			_tiers.Add(tierData);
		}
	}

	public void IncreaseTier()
	{
		// Stops at the last tier: with three tiers, the index goes 0, 1, 2, 2.
		_currentTierId = Mathf.Clamp(_currentTierId + 1, 0, _tiers.Count - 1);
	}

	public void ResetTier()
	{
		_currentTierId = 0;
	}

	public TierData GetCurrentTier()
	{
		// Returns null when the index is past the list, for example before any tiers were parsed.
		if (_tiers != null && _tiers.Count > _currentTierId)
		{
			return _tiers[_currentTierId];
		}

		return null;
	}

	private void OnLevelEnded(bool success)
	{
		ResetTier();
	}

	public void ShowOutOfMoves()
	{
		if (_isEscalatingMovesEnabled)
		{
		    UIAssistant.main.ShowDialog("OutOfMovesEscalating");
		}
		else
		{
		    UIAssistant.main.ShowDialog("OutOfMovesDialog");
		}
	}



	public void TryToBuyCurrentTier()
	{
		
		TierData currentTier = GetCurrentTier();

		if (currentTier == null)
		{
			Debug.LogError("currentTier == null");
			return;
		}
		

		
		var price = currentTier.Price;
		
		// When the balance is short, no state changes; the purchase surface is recorded before the
		// gold dialog opens.
		if (MonoSingleton<ApiManager>.Instance.CurrencyBalance < price)
		{
			Messenger.Broadcast<int>(InAppPurchaseEventMonitor.SetPurchaseSurfacePoint, (int)InAppPurchaseEventMonitor.SurfacePoint.ExtraMoves);
			UIAssistant.main.ShowDialog("GetGoldDialog", InAppPurchaseEventMonitor.SurfacePoint.ExtraMoves);
		}
		else
		{
			// Always adds five moves, whatever the tier.
			SessionAssistant.main.movesCount += 5;

			GameplayData.Instance.ExtraMovesPurchasedCount++;

			// Send purchased tracking
			MonoService<AnalyticsAssistant>.Instance.RegisterEventMonitor<MovesPurchasedEventMonitor>(MovesPurchasedEventMonitor.MovesPurchasedEventArgs.Create(_currentTierId + 1, currentTier));

			//reward user
			TGTraits.Economy.MovesCurrencyUse += price;

			// The price is deducted here, after the analytics event, using the tier read at the
			// start of this method.
			MonoSingleton<ApiManager>.Instance.CurrencyBalance -= price;

			MonoService<RewardAssistant>.Instance.GrantReward(currentTier.AdditionalReward);

			ItemCounter.RefreshAll();

			// The tier advances only after this tier's rewards are granted, so the next purchase
			// uses the next price.
			IncreaseTier();

			MonoSingleton<ApiManager>.Instance.SaveLocal(false);

			SessionAssistant.main.Continue();
		}
	}
}
