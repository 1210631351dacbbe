/*
 * Defines the shared base for every challenge type. A provider builds a challenge from parsed
 * config, then calls Activate to attach the saved per-user data that claim and closed state are
 * read from. Subclasses report goals, progress and completion, and raise the completion event
 * through InvokeOnChallengeCompleted. Reward claims are handed back to the provider through the
 * delegate passed to the constructor.
 */
using ChallengeSystem;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Baseclass for a generic challenge.  Contains logic used accross all challenge types.
/// </summary>
namespace ChallengeSystem
{
	public abstract class Challenge
	{
		/// <summary>
		/// Set only by Activate and may be null. IsClosed and the base claimed-status lookup read
		/// it, so they depend on Activate having run first.
		/// </summary>
		protected ChallengeUserDataController.CachedChallengeData cachedData;
		/// <summary>
		/// Starts as an empty handler, so raising it with no subscribers does not throw.
		/// </summary>
		public event Action<Challenge> OnChallengeCompleted = (_) => { };
		private readonly Func<Challenge, int, IEnumerable<RewardData>> ClaimChallengeRewardDelegate;
		private const string logPrefix = "[Challenge] ";
		/// <summary>
		/// Config is copied before the delegate and analytics id are stored, so every property is
		/// filled once construction returns.
		/// </summary>
		protected Challenge(ChallengeParsedData challengeData, Func<Challenge, int, IEnumerable<RewardData>> claimChallengeRewardDelegate, string customAnalyticsId)
		{
			SetConfigParsedData(challengeData);
			ClaimChallengeRewardDelegate = claimChallengeRewardDelegate;
			CustomAnalyticsId = customAnalyticsId;
		}
		protected void InvokeOnChallengeCompleted()
		{
			OnChallengeCompleted(this);
		}
		public bool Enabled { get; private set; }
		public abstract bool IsActive { get; }
		/// <summary>
		/// Dereferences cachedData without a null check, unlike GetRewardClaimedStatuses.
		/// </summary>
		public virtual bool IsClosed { get { return cachedData.Closed; } }
		public int SortOrder { get; private set; }
		public GameObject ChallengeTilePrefab { get; private set; }
		public string Id { get; private set; }
		public Sprite AreYouSureSprite { get; private set; }
		public ChallengeDataAsset DataAsset { get; set; }
		public string CustomAnalyticsId { get; private set; }

		public List<List<RewardData>> RewardData { get; private set; }

		public List<RewardVisual> RewardVisuals { get; private set; }

		private Dictionary<string, string> LocKeys { get; set; }
		public string Type { get; private set; }

		public virtual int CurrentPotentialProgress => 0;

		/// <summary>
		/// Sets the challeng properties given to it.
		/// </summary>
		/// <param name="challengeData">The challenge data to use when setting properties.</param>
		public void SetConfigParsedData(ChallengeParsedData challengeData)
		{
			Id = challengeData.Id;
			SortOrder = challengeData.SortOrder;
			Enabled = challengeData.Enabled;
			ChallengeTilePrefab = challengeData.ChallengeTilePrefab;
			RewardData = challengeData.RewardData;
			RewardVisuals = challengeData.RewardVisuals;
			LocKeys = challengeData.LocKeys;
			Type = challengeData.Type;
			DataAsset = challengeData.DataAsset;
			AreYouSureSprite = challengeData.AreYouSureSprite;
		}
		public abstract List<int> GetGoals();
		public abstract List<ChallengeProgressType> GetGoalTypes();
		public virtual List<bool> GetRewardUnlockedStatuses()
		{
			return new List<bool>();
		}
		public virtual List<bool> GetRewardClaimedStatuses()
		{
			if (cachedData == null)
			{
				Log.Error("Attempting to get claimed statuses with no cached challenge data");
				return new List<bool>();
			}
			// One entry per saved claim record, in the saved order.
			return cachedData.ClaimData.Select(ch => ch.Claimed).ToList();
		}
		public abstract int GetProgress();
		public virtual bool Activate(ChallengeUserDataController.CachedChallengeData cachedChallengeData)
		{
			cachedData = cachedChallengeData;
			return true;
		}
		public abstract void Deactivate();
		public abstract bool GetCompleteStatus();
		/// <summary>
		/// Requests a reward receipt from the challenge provider. 
		/// </summary>
		/// <param name="index">The index to use when finding claimable rewards.</param>
		/// <returns>The requested reward list.</returns>
		public IEnumerable<RewardData> ClaimChallengeReward(int index)
		{
			// The provider decides what is granted. The challenge only passes itself and the
			// index.
			return ClaimChallengeRewardDelegate(this, index);
		}
		public bool IsAnythingCollectable()
		{
			// Pairs the two lists by index over the claimed list's length, so the unlocked list
			// needs at least that many entries. For example, claimed [true,false] and unlocked
			// [true,true] gives true at index 1.
			var claimedStatuses = GetRewardClaimedStatuses().ToList();
			var unlockedStatuses = GetRewardUnlockedStatuses();
			for (int index = 0; index < claimedStatuses.Count; index++)
			{
				if (unlockedStatuses[index] && !claimedStatuses[index])
					return true;
			}
			return false;
		}
		public string GetChallengeLocKey(ChallengeLocKeyType keyType)
		{
			// The enum member name is the dictionary key. For example, desc looks up "desc", so
			// renaming a member changes which localisation entry it finds.
			var key = keyType.ToString();
			if (LocKeys.TryGetValue(key, out string value))
			{
				return value;
			}
			else
			{
				// A missing key yields null rather than an exception, so callers must handle null.
				return null;
			}
		}
		protected static void LogMessage(string msg)
		{
			Log.Message($"{logPrefix}{msg}");
		}
		protected static void LogError(string msg)
		{
			Log.Error($"{logPrefix}{msg}");
		}
		protected static void LogDebug(string msg)
		{
			Log.Debug($"{logPrefix}{msg}");
		}
		protected static void LogWarning(string msg)
		{
			Log.Warning($"{logPrefix}{msg}");
		}
		public enum ChallengeLocKeyType
		{
			title,
			timer,
			timer_closed,
			desc,
			desc_repeatable,
			preview_reward_title,
			preview_reward_icon_title,
			preview_reward_icon_single,
			target_type,
		}
	}
}
