/*
 * A Unity component that owns a ChallengeProvider built in Awake and passes lookups, activation,
 * closing and claims to it. Subclasses implement UpdateChallenges, which runs on each ApiManager
 * config or config-mutation message. They can call ParseChallengeConfig to add the flow and fill
 * the tile prefab and sprite from inspector defaults. While enabled, it answers the are-you-sure
 * broadcast by registering icons for active challenges with pending progress.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using SharedCore;
using SyleRex.TG;

namespace ChallengeSystem
{
	public abstract class FlowChallengeProvider : MonoBehaviour, IChallengeProvider
	{
		const string logPrefix = "[FlowChallengeProvider] ";

		public GameObject ChallengeTilePrefab;
		public Sprite DefaultAreYouSureIcon;
		public int DefaultAreYouSurePriority = -10;

		protected ChallengeProvider ChallengeProvider;
		/// <summary>
		/// This value is read in Awake, so an override changes the name the claim records are
		/// stored under.
		/// </summary>
		protected virtual string ProviderName { get { return "FlowChallengeProvider"; } }

		void Awake()
		{
			ChallengeProvider = new ChallengeSystem.ChallengeProvider(ProviderName);
			// The config listeners live from Awake to OnDestroy, so UpdateChallenges still runs
			// while the component is disabled.
			SharedCore.Messenger.AddListener("ApiManager.OnConfigUpdated", UpdateChallenges);
			SharedCore.Messenger.AddListener("ApiManager.OnConfigMutationsUpdated", UpdateChallenges);
		}

		void OnDestroy()
		{
			SharedCore.Messenger.RemoveListener("ApiManager.OnConfigUpdated", UpdateChallenges);
			SharedCore.Messenger.RemoveListener("ApiManager.OnConfigMutationsUpdated", UpdateChallenges);
		}

		public abstract void UpdateChallenges();

		void OnEnable()
		{
			// The are-you-sure listener exists only while the component is enabled.
			SharedCore.Messenger.AddListener("ChallengeAreYouSureDialog.RequestAreYouSureBroadcastEvent",
				ReactToAreYouSureBroadcast);
		}

		void OnDisable()
		{
			SharedCore.Messenger.RemoveListener("ChallengeAreYouSureDialog.RequestAreYouSureBroadcastEvent",
				ReactToAreYouSureBroadcast);
		}

		public bool HasChallenge(Challenge challenge)
		{
			return ChallengeProvider.HasChallenge(challenge);
		}

		public bool HasChallenge(string challengeId)
		{
			return ChallengeProvider.HasChallenge(challengeId);
		}

		public Challenge GetChallengeById(string id)
		{
			return ChallengeProvider.GetChallengeById(id);
		}

		public virtual IEnumerable<Challenge> GetActiveChallenges()
		{
			return ChallengeProvider.GetActiveChallenges();
		}

		public virtual IEnumerable<Challenge> GetClaimableInactiveChallenges()
		{
			return Enumerable.Empty<Challenge>();
		}

		protected ChallengeParsedData ParseChallengeConfig(string challengeNodePath)
		{
			//Parse the initial challenge data with the challengeprovider
			var parsedData = ChallengeProvider.ParseChallengeConfig(challengeNodePath);

			// Parse and store the flows for challenge data
			if (!TGConfig.TryGetFlow(challengeNodePath + ".flow", out TGFlow flow))
			{
				LogError("Unable to get flow from \".flow\" at " + challengeNodePath);
				// A missing flow throws away everything parsed above and returns the default
				// value.
				return default(ChallengeParsedData);
			}
			parsedData.Flow = flow;

			//Since flow challenges provide a prefab as well as a possibility of a data asset prefab, we need to check whether the 
			//ChallengeProvider set out prefab to a data asset prefab
			if (parsedData.ChallengeTilePrefab == null)
				parsedData.ChallengeTilePrefab = ChallengeTilePrefab;

			// The sprite fallback goes through the virtual hook, so a subclass can choose one per
			// challenge. The base returns DefaultAreYouSureIcon.
			if (!parsedData.AreYouSureSprite)
				parsedData.AreYouSureSprite = GetAreYouSureIconForChallenge(parsedData);

			return parsedData;
		}

		protected virtual Sprite GetAreYouSureIconForChallenge(ChallengeParsedData data)
		{
			return DefaultAreYouSureIcon;
		}

		protected virtual int GetAreYouSurePriorityForChallenge(ChallengeParsedData data)
		{
			return DefaultAreYouSurePriority;
		}

		public void ActivateChallenge(Challenge challenge)
		{
			ChallengeProvider.ActivateChallenge(challenge);
		}

		public void DeactivateChallenge(Challenge challenge)
		{
			ChallengeProvider.DeactivateChallenge(challenge);
		}

		public IEnumerable<RewardData> ClaimChallengeReward(Challenge challenge, int claimIndex = -1)
		{
			return ChallengeProvider.ClaimChallengeReward(challenge, claimIndex);
		}

		protected void ReactToAreYouSureBroadcast()
		{
			foreach (Challenge challenge in GetActiveChallenges())
			{
				// Only challenges with positive potential progress register an icon, each using
				// DefaultAreYouSurePriority and its title loc key.
				if (challenge.CurrentPotentialProgress > 0)
				{
					ChallengeAreYouSureDialog.RegisterAreYouSureIcon(challenge.AreYouSureSprite, DefaultAreYouSurePriority, challenge.GetChallengeLocKey(Challenge.ChallengeLocKeyType.title));
				}
			}
		}

		protected static void LogMessage(string msg)
		{
			Log.Message(string.Format("{0}{1}", logPrefix, msg));
		}

		protected static void LogError(string msg)
		{
			Log.Error(string.Format("{0}{1}", logPrefix, msg));
		}

		protected static void LogDebug(string msg)
		{
			Log.Debug(string.Format("{0}{1}", logPrefix, msg));
		}
	}
}
