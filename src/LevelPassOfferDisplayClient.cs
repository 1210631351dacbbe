/*
 * Loads level-pass offers from the config tree and, after a qualifying level win, chooses which of
 * them to show as reward offer banners. PopulateOffers builds the cached offer list whenever the
 * config is parsed. OnLevelStarted captures the level number and OnLevelEnded sets the passed
 * flag. These two gate OnOffersRequestedForDisplay, which filters, prunes, sorts and caps the
 * offers and then turns them into banners. Cooldowns rely on a per-offer record in user data plus
 * a pass counter that is shared by display, eligibility checks and purchase handling. Analytics
 * are sent for views, purchases and video refusals.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Facebook.MiniJSON;
using Newtonsoft.Json;

using SharedCore;
using SyleRex.TG;

//monitors the level end event for eligibility for display offers
//pools eligible lpos, sorts, prunes them
//manages data around the viability of a LPO like cooldowns
public class LevelPassOfferDisplayClient : OfferDisplayClientBase
{
	/// <summary>
	/// Tag string for log lines; the code below writes its log text inline instead.
	/// </summary>
	private const string TAG = "[LevelPassOfferDisplayClient]";

	/// <summary>
	/// All global settings and the offers node sit under this config path; the keys below are
	/// joined to it with a dot.
	/// </summary>
	private const string rootNodeKey = "features.level_pass_offers";

	private const string globalUnlockLevelKey = "unlock_level";
	private const string globalEnabledKey = "enabled";
	private const string maxLimitKey = "limit";
	private const string sortTypeKey = "sort_type";
	private const string priorityTypeKey = "priority_type";
	private const string offersKey = "offers";
	private const string rewardKey = "reward";

	/// <summary>
	/// Integer values match the sort_type config setting. Any value other than ASCENDING, including
	/// the -1 used when the setting is missing, sorts descending.
	/// </summary>
	private enum ESortTypes
	{
		ASCENDING = 0,
		DESCENDING = 1
	}

	/// <summary>
	/// Integer values match the priority_type config setting. Any value other than ONE_RANDOM,
	/// including -1, takes the MULTIPLE branch in SortOfferBanners.
	/// </summary>
	private enum EPriorityTypes
	{
		ONE_RANDOM = 0,
		MULTIPLE = 1
	}


	/// <summary>
	/// Per-offer config record. Numeric fields default to -1, which marks a value as unset. Reward
	/// is not read through the JSON attributes; PopulateRewards fills it from the config instead.
	/// </summary>
	[Serializable]
	public class OfferData
	{
		[JsonProperty("id")]            public string Id;
		[JsonProperty("enabled")]       public bool Enabled;
		[JsonProperty("available")]     public bool Available;
		[JsonProperty("name_key")]      public string OfferNameLoc;

		[JsonProperty("unlock_level")]
		public int UnlockLevel = -1;

		[JsonProperty("priority")]
		public int Priority = -1;

		[JsonProperty("sort_group")]
		public int SortGroup = -1;

		[System.NonSerialized]
		public List<RewardData> Reward;

		[JsonProperty("cost")]            public CostData Cost;
		/// <summary>
		/// Keyed by the cooldown child node name. Each entry is an independent rule checked in
		/// CheckOfferEligibility.
		/// </summary>
		[JsonProperty("cooldowns")]       public Dictionary<string, CooldownData> Cooldowns;
		[JsonProperty("is_value_chest")]  public bool IsValueChest;
		[JsonProperty("visual")]          public string ChestVisual;
		[JsonProperty("label_callout")]   public LabelData Label;
		[JsonProperty("bg_color")]        public string BackgroundColor;
		[JsonProperty("hide_qty")]        public bool HideQuantityLabel;
		[JsonProperty("selected")]        public bool IsSelectedByDefault;


		public class LabelData
		{
			[JsonProperty("loc_key")]       public string TextLocKey;
			[JsonProperty("banner_type")]   public string BannerType;
			[JsonProperty("percent")]       public int Percent = -1;
		}

		public class CostData
		{
			[JsonProperty("cost_type")]     public string Type;
			[JsonProperty("qty")]           public int Quantity = -1;
		}

		public class CooldownData
		{
			/// <summary>
			/// A value of 0 or below disables that condition, because CheckOfferEligibility only
			/// tests values greater than 0.
			/// </summary>
			[JsonProperty("bought_in_last_lvls")]  public int PurchasedWitinLastLevels = -1;
			[JsonProperty("bought_in_last_mins")]  public int PurchasedWitinLastMinutes = -1;
			[JsonProperty("shown_in_last_lvls")]   public int ShownWitinLastLevels = -1;
			[JsonProperty("shown_in_last_mins")]   public int ShownWitinLastMinutes = -1;
		}

		/// <summary>
		/// Member names must match the config cost_type strings exactly, because ParseOfferType
		/// matches by name.
		/// </summary>
		public enum CostType
		{
			unknown = -1,
			gold = 0,
			cherry = 1,
			video = 2,
			free = 3,
			free_level_reward = 4
		}

		public static bool IsFreeReward(CostType costType)
		{
			return costType == CostType.free || costType == CostType.free_level_reward;
		}
	}

	/// <summary>
	/// Persisted per offer id in user data. A value of -1 or DateTime.MinValue means the offer was
	/// never purchased or never shown.
	/// </summary>
	public class CooldownVaultData
	{
		public int LastLevelPurchased = -1;
		public int LastLevelShown = -1;
		public DateTime LastPurchaseTime = DateTime.MinValue;
		public DateTime LastShownTime = DateTime.MinValue;
	}

	/// <summary>
	/// Set only by OnLevelEnded on a win in a qualifying mode, and reset when each level starts.
	/// </summary>
	private bool isLevelPassed;
	/// <summary>
	/// Captured at level start, then used for the global and per-offer unlock-level checks when
	/// offers are requested.
	/// </summary>
	private int passedLevelNumber;
	private readonly List<OfferData> offers = new List<OfferData>(); //config-driven
	/// <summary>
	/// Caches the last positive offer count passed to SendLevelPassAnalytic, so that later calls
	/// passing 0 or less can reuse it.
	/// </summary>
	private int numOffers = -1;

	private GameObject uiRoot;

	public LevelPassOfferDisplayClient(OfferDisplayClientDataBase data) : base(data)
	{
	}

	/// <summary>
	/// Defaults to enabled: when the config lookup returns false, the property yields true.
	/// </summary>
	private bool globalEnabled                           { get => TGConfig.TryGetBool(rootNodeKey + "." + globalEnabledKey, out bool result, false) ? result : true; }
	/// <summary>
	/// These int settings yield -1 when the lookup fails. An unlock level of -1 lets every level
	/// pass, and a limit of -1 skips the cap in ProcessOffersForDisplay.
	/// </summary>
	private int  globalUnlockLevel                       { get => TGConfig.TryGetInt(rootNodeKey + "." + globalUnlockLevelKey, out int result, 0) ? result : -1; }
	private int  maxOfferLimit                           { get => TGConfig.TryGetInt(rootNodeKey + "." + maxLimitKey, out int result, 0) ? result : -1; }
	private int  sortType                                { get => TGConfig.TryGetInt(rootNodeKey + "." + sortTypeKey, out int result, 0) ? result : -1; }
	private int  priorityType                            { get => TGConfig.TryGetInt(rootNodeKey + "." + priorityTypeKey, out int result, 0) ? result : -1; }
	private LevelPassOfferDisplayClientData displayData  { get => clientData as LevelPassOfferDisplayClientData; }

	/// <summary>
	/// Counts level passes that reached the display request. It is the level clock for cooldowns,
	/// stored as LastLevelShown and LastLevelPurchased.
	/// </summary>
	private int levelPassCounter
	{
		get => ApiManager.Instance.UserData.LevelPassCounter;
		set => ApiManager.Instance.UserData.LevelPassCounter = value;
	}
	protected override void AddListeners()
	{
		base.AddListeners();

        Messenger.AddListener(SessionAssistantEvents.OnLevelStarted, OnLevelStarted);
        // The win/loss event is keyed by a literal string, so the same literal must be used in
        // RemoveListeners to detach this handler.
        Messenger.AddListener<SessionAssistant.GameOverState>("SessionAssistantEvents.WinLossDeterminedEvent", OnLevelEnded);
		Messenger.AddListener("DisplayOfferBanners", OnSendBannerShowMetrics);
	}

	protected override void RemoveListeners()
	{
		base.RemoveListeners();

        Messenger.RemoveListener(SessionAssistantEvents.OnLevelStarted, OnLevelStarted);
        Messenger.RemoveListener<SessionAssistant.GameOverState>("SessionAssistantEvents.WinLossDeterminedEvent", OnLevelEnded);
		Messenger.RemoveListener("DisplayOfferBanners", OnSendBannerShowMetrics);
	}

	private void OnLevelStarted()
	{
		// Clears the previous level's result, so a display request during a new level shows
		// nothing until a qualifying win is recorded.
		this.isLevelPassed = false;

		this.passedLevelNumber = ApiManager.Instance.CurrentLevel;
	}

	private void OnLevelEnded(SessionAssistant.GameOverState gameOver)
	{
		// Only MainMap and RoyalTournament progression count; a win in any other mode leaves the
		// flag false.
		bool isLevelPassed  = Level.CurrentProgressionType == ProgressionType.MainMap || Level.CurrentProgressionType == ProgressionType.RoyalTournament;
		bool isLevelSucceeded = gameOver == SessionAssistant.GameOverState.Succeeded;

		this.isLevelPassed = isLevelPassed && isLevelSucceeded;

		//Preload before launch of UI
		if (this.isLevelPassed)
			AdService.Instance.RequestAdPreload(AdSource.level_pass_offer);
	}


	/// <summary>
	/// A win with no configured offers still advances the counter, so cooldown levels count passed
	/// levels rather than levels that showed banners. The counter goes up before processing, so the
	/// value stored as LastLevelShown is the one for this pass.
	/// </summary>
	protected override void OnOffersRequestedForDisplay(OfferDisplay display)
	{
		base.OnOffersRequestedForDisplay(display);
		
		if (!this.isLevelPassed)
			return;

		//Level Pass was shown, count it for cooldown acounting
		levelPassCounter++;

		if (offers.Count < 1)
			return;

		var banners = new List<BannerBase>();
		ProcessOffersForDisplay(banners);

		if (banners.Count < 1)
			return;

		SubmitOffersForDisplay(banners);
	}

	/// <summary>
	/// Pipeline: global gate, per-offer eligibility, buff-duplicate pruning, priority sort, cap,
	/// then banner creation. For example, with a limit of 2 and 5 sorted offers, RemoveRange(2, 3)
	/// keeps the first two. Each shown offer's vault entry is then stamped with the current counter
	/// and UTC time.
	/// </summary>
	private void ProcessOffersForDisplay(List<BannerBase> banners)
	{
		if (!globalEnabled || passedLevelNumber < globalUnlockLevel)
			return;

		var viableOffers = new List<OfferData>();
		foreach (var offer in offers)
		{
			if (!CheckOfferEligibility(offer))
				continue;

			viableOffers.Add(offer);
			Debug.LogFormat("<color=green> [+] Offer: " + offer.Id + offer.OfferNameLoc + "Added </color>");
		}


		PruneDuplicateRewardTypes(viableOffers);
		SortOfferBanners(ref viableOffers);

		if (maxOfferLimit >= 0 && viableOffers.Count > maxOfferLimit)
		{
			int startIndex = maxOfferLimit;
			int count = viableOffers.Count - startIndex;
			viableOffers.RemoveRange(startIndex, count);
		}

		var bannerCtls = new List<RewardOfferBanner>();
		for (int i = 0; i < viableOffers.Count; i++)
		{
			OfferData data = viableOffers[i];

			// Every banner is built from the same template. The component is added if the template
			// lacks it.
			var root = ContentAssistant.main.LoadAndInstantiateResource(clientData.OfferBannerTemplate);
			RewardOfferBanner rob = root.GetComponent<RewardOfferBanner>();
			if (rob == null)
				rob = root.AddComponent<RewardOfferBanner>();

            rob.SortGroup = data.SortGroup;
            // The index in the sorted list becomes the banner's sort value, which carries the
            // priority order into the display.
            rob.SortValue = i;
			rob.PopulateOfferData(displayData, data, OnOfferPurchased, OnOfferRefused);
			banners.Add(rob);
			bannerCtls.Add(rob);
		}

		Messenger.Broadcast(InAppPurchaseEventMonitor.SetPurchaseSurfacePoint, (int) CharmKingEventMonitor.PurchaseSurfacePoint.LevelEndOffer);

		//record cooldown vault data
		var vault = ApiManager.Instance.UserData.LevelPassOfferCooldownVaultData;
		// The caller passes a fresh list, so only banners created in this call are stamped as
		// shown.
		foreach (var banner in banners) {
			if (!vault.ContainsKey(banner.OfferId))
				vault[banner.OfferId] = new CooldownVaultData();

			CooldownVaultData cdata = vault[banner.OfferId];
			cdata.LastLevelShown = levelPassCounter;
			cdata.LastShownTime = DateTime.UtcNow;
		}
	}

	/// <summary>
	/// Groups offers by each buff reward type they contain. For any type shared by two or more
	/// offers, one offer is kept at random and the rest are removed. An offer dropped under any one
	/// type is removed even if it was kept under another. Non-buff rewards never cause removal.
	/// </summary>
	private void PruneDuplicateRewardTypes(List<OfferData> viableOffers)
	{
		if (viableOffers.Count < 2) //No need to prune if offerlist is really small.
			return;

		var rewardOfferDictionary = new Dictionary<RewardType, List<OfferData>>();
		foreach (var offer in viableOffers)
		{
			foreach (var reward in offer.Reward)
			{
				if (!RewardData.IsBuff(reward.Type))
					continue;

				if (!rewardOfferDictionary.ContainsKey(reward.Type))
					rewardOfferDictionary[reward.Type] = new List<OfferData>();

				rewardOfferDictionary[reward.Type].Add(offer);
			}
		}

		var offersToRemove = new List<OfferData>();
		var rng = new System.Random();

		foreach (var kvp in rewardOfferDictionary)
		{
			if (kvp.Value.Count < 2) //Only one kind of this reward.
				continue;

			int offerCount = kvp.Value.Count; //How many offers have the same reward type.
			int lucky = rng.Next(offerCount);

			for (int index = 0; index < offerCount; index++)
			{
				if (index == lucky)
					continue;

				offersToRemove.Add(kvp.Value[index]);
			}
		}

		if (offersToRemove.Count > 0)
		{
			for (int index = 0; index < offersToRemove.Count; index++)
			{
				// The same offer can be queued more than once. List.Remove drops only the first
				// match and ignores later ones.
				viableOffers.Remove(offersToRemove[index]);
			}
		}
	}

	/// <summary>
	/// Runs on the DisplayOfferBanners message. It sends a View event using the banners currently
	/// registered and their slot-to-id JSON.
	/// </summary>
	public void OnSendBannerShowMetrics()
	{
		List<BannerBase> abanners = GetRegisteredBannerList();
		string info = GetJSONofferInfo(abanners);

		SendLevelPassAnalytic(CharmKingEventMonitor.EventActionType.View, abanners.Count, info);
	}

	/// <summary>
	/// A positive maxOfferCount is cached in numOffers. Zero or less falls back to the cache; for
	/// example, a Buy event passing -1 reports the count from the last View. Before any View it
	/// reports -1.
	/// </summary>
	public void SendLevelPassAnalytic(CharmKingEventMonitor.EventActionType EventTyp,
									  int maxOfferCount,
									  string JSONofferInfo = "JSON not implemented",
									  IEnumerable<RewardData> rewards = null,
									  int? offerId = null,
									  int? OfferPosition = null,
									  int? goldChange = null,
									  int? cherryChange = null,
									  OfferData.CostType costType = OfferData.CostType.unknown)
	{
		if (maxOfferCount > 0)
			this.numOffers = maxOfferCount;
		else
			maxOfferCount = this.numOffers;

		int surface = 1;
		MonoService<AnalyticsAssistant>.Instance.RegisterEventMonitor<LevelEndOfferEventMonitor>(
			LevelEndOfferEventMonitor.LevelEndOfferEventArgs.Create(EventTyp, rewards, JSONofferInfo, maxOfferCount, offerId, OfferPosition, surface, goldChange, cherryChange, costType)
			);
	}

	/// <summary>
	/// Logs an ad Start event for a video offer that was taken, listing all of the offer's rewards.
	/// </summary>
	private void SendAdActionAnalytics(IEnumerable<RewardData> rewards)
	{
		AdActionEventMonitor.AdActionEventArgs args = AdActionEventMonitor.AdActionEventArgs.CreateListOfRewards(
			CharmKingEventMonitor.EventActionType.Start,
			SharedCore.AdSourceVortex.level_pass_offer,
			adDisplayID: null,
			ignoreLocationName: true,
			isSupplemental: false,
			purchaseSurface: 1,
			externalPlacementID: null,
			adInventorySize: null,
			rewards
			);

		MonoService<AnalyticsAssistant>.Instance.RegisterEventMonitor<AdActionEventMonitor>(args);
	}

	//Offer visibility check
	private bool CheckOfferEligibility(OfferData offer)
	{
		// Checks run in this order: enabled and available flags, cost-type availability, buff
		// veto, unlock level, then cooldowns. Each failure except the veto logs the reason.
		if (!offer.Enabled || !offer.Available)
		{
			Debug.LogFormat("<color=red> [-] Offer: " + offer.Id + " " + offer.OfferNameLoc + "(!offer.Enabled || !offer.Available) " + !offer.Enabled + " || " + !offer.Available + " </color>");
			return false;
		}

		if (!CheckOfferTypeEligibility(offer))
		{
			Debug.LogFormat("<color=red> [-] Offer: " + offer.Id + " " + offer.OfferNameLoc + " not type eligible </color>");
			return false;
		}


		if (!CheckOfferVetoEligibility(offer))
			return false;

		if (this.passedLevelNumber < offer.UnlockLevel)
		{
			Debug.LogFormat("<color=red> [-] Offer: " + offer.Id + " " + offer.OfferNameLoc + "passedLevelNumber (" + this.passedLevelNumber + ") < offer.UnlockLevel("+ offer.UnlockLevel +") </color>");
			return false;
		}

		var vault = ApiManager.Instance.UserData.LevelPassOfferCooldownVaultData;
		// Cooldowns apply only after the offer has a vault record. Within one cooldown entry,
		// every active condition must hold for it to block; any one entry that fully holds blocks
		// the offer.
		if(vault.ContainsKey(offer.Id) && offer.Cooldowns != null)
		{
			foreach (var kvp in offer.Cooldowns)
			{
				var oneOfferCheck = new List<bool>();

				var cdata = vault[offer.Id];
				var cd = kvp.Value;

				if (cd.PurchasedWitinLastLevels > 0)
				{
					// If the offer was never purchased, LastLevelPurchased is -1, so the counter 3
					// gives 4 levels passed. With purchase at counter 8, counter 10 and
					// bought_in_last_lvls 3, the result is 2 ≤ 3, so this check holds.
					int levelsPassed = levelPassCounter - cdata.LastLevelPurchased;
					oneOfferCheck.Add(levelsPassed <= cd.PurchasedWitinLastLevels);
				}

				if (cd.ShownWitinLastLevels > 0)
				{
					int levelsPassed = levelPassCounter - cdata.LastLevelShown;
					oneOfferCheck.Add(levelsPassed <= cd.ShownWitinLastLevels);
				}

				if (cd.PurchasedWitinLastMinutes > 0)
				{
					// Level checks use ≤ but minute checks use <, and minutes are truncated. So
					// with a limit of 30, 29.9 minutes still holds while 30.0 does not.
					int minutesPassed = (int)(DateTime.UtcNow - cdata.LastPurchaseTime).TotalMinutes;
					oneOfferCheck.Add(minutesPassed < cd.PurchasedWitinLastMinutes);
				}

				if (cd.ShownWitinLastMinutes > 0)
				{
					int minutesPassed = (int)(DateTime.UtcNow - cdata.LastShownTime).TotalMinutes;
					oneOfferCheck.Add(minutesPassed < cd.ShownWitinLastMinutes);
				}

				if(oneOfferCheck.Count > 0)
				{
					var result = true;
					foreach (var r in oneOfferCheck)
					{
						result = result && r;
					}

					if (result)
					{
						Debug.LogFormat("<color=red> [-] Offer: " + offer.Id + " " + offer.OfferNameLoc + " colldown is active </color>");
						return false;
					}
				}
			}
		}
		return true;
	}

	public static bool IsVideoOfferServiceAvailable()
	{
		// Unity's object bool check guards against a missing AdService instance before it is asked
		// about rewarded video.
		bool adCheck = MonoSingleton<AdService>.Instance && MonoSingleton<AdService>.Instance.CanWatchRewardedVideo(AdSource.level_pass_offer);
		bool bNetworkConnected = Application.internetReachability != NetworkReachability.NotReachable;
		Debug.LogFormat("<color=green>[LPO] Video offer, AdService.Instance.CanWatchRewardedVideo() " + adCheck + " Is Unity Internet Rechability " + bNetworkConnected + " </color>");

		return adCheck && bNetworkConnected;
	}

	/// <summary>
	/// Only video offers are gated, by ad readiness and network reachability. Every other cost
	/// type, including unknown, passes.
	/// </summary>
	private bool CheckOfferTypeEligibility(OfferData offer)
	{
		var costType = ParseOfferType(offer.Cost.Type);

		if (costType == OfferData.CostType.video)
		{
			return IsVideoOfferServiceAvailable();
		}
		return true;
	}

	/// <summary>
	/// Only instant-buff rewards are checked. One of them that is also a buff and that
	/// BuffAssistant refuses to display vetoes the whole offer.
	/// </summary>
	private bool CheckOfferVetoEligibility(OfferData offer)
	{
		//Buffs and newly purchased vetoes
		var instantBuffs = offer.Reward.FindAll(r => RewardData.IsInstantBuff(r.Type));
		if (instantBuffs != null && instantBuffs.Count > 0)
		{
			foreach (var reward in instantBuffs)
			{
				if (RewardData.IsBuff(reward.Type) && !BuffAssistant.Instance.CanDisplayBuff(reward.Type))
				{
					Debug.LogFormat("<color=red> [-] Offer: " + offer.Id + " " + offer.OfferNameLoc + " type: " + reward.Type + " Vetoed </color>");
					return false;
				}
			}
		}
		return true;
	}

	/// <summary>
	/// Matching is by enum member name and is case-sensitive: "gold" gives gold, while "Gold" gives
	/// unknown and logs an error.
	/// </summary>
	public static OfferData.CostType ParseOfferType(string offerType)
	{
		OfferData.CostType result;
		if (Enum.IsDefined(typeof(OfferData.CostType), offerType))
		{
			result = (OfferData.CostType)Enum.Parse(typeof(OfferData.CostType), offerType);
		}
		else
		{
			result = OfferData.CostType.unknown;
			Debug.LogError("Not recorganized offer cost type: " + offerType);
		}
		return result;
	}

	/// <summary>
	/// OrderBy is stable and GroupBy keeps first-appearance order, so priority groups come out
	/// already sorted. For example, with priorities [5, 5, 3] sorted descending, ONE_RANDOM yields
	/// one random 5 and then the 3, while MULTIPLE yields both 5s shuffled and then the 3.
	/// </summary>
	private void SortOfferBanners(ref List<OfferData> viableOffers)
	{
		//Ordering
		var ordering = (sortType == (int)ESortTypes.ASCENDING) ?
						viableOffers.OrderBy(o => o.Priority) :
						viableOffers.OrderByDescending(o => o.Priority);

		//Tie breakers
		var result = new List<OfferData>();
		var pgroups = ordering.GroupBy(o => o.Priority, o => o);

		var rng = new System.Random();
		foreach (var group in pgroups)
		{
			if (priorityType == (int)EPriorityTypes.ONE_RANDOM)
			{
				int groupCount = group.Count();
				if (groupCount > 1)
				{
					//1. get random index
					int lucky = rng.Next(groupCount);
					int idx = 0;
					foreach (var g in group)
					{
						if (idx++ == lucky)
						{
							result.Add(g); //2. append winner
							break;
						}
					}
				}
				else if (groupCount == 1)
				{
					result.Add(group.First());
				}
			}
			else
			{
				List<OfferData> groupList = group.ToList();
				if (group.Count() > 1)
					groupList.RandomizeInPlace(rng);

				result.AddRange(groupList);
			}
		}
		viableOffers = result;
	}

	/// <summary>
	/// Only video offers are logged on refusal, as an ad Start event with the offer's first reward.
	/// </summary>
	private void OnOfferRefused(RewardOfferBanner rob)
	{
		if (rob && rob.CostType == OfferData.CostType.video)
		{
			SharedCore.AdSourceVortex vortex = AdActionEventMonitor.MapGameAdSourceToVortex(SharedCore.AdSource.level_pass_offer);
			AdActionEventMonitor.AdActionEventArgs args = AdActionEventMonitor.AdActionEventArgs.Create(CharmKingEventMonitor.EventActionType.Start,
				vortex,
				null,
				false,
				false,
				1,
				null,
				rob.OfferData.Reward.FirstOrDefault<RewardData>());

			MonoService<AnalyticsAssistant>.Instance.RegisterEventMonitor<AdActionEventMonitor>(args);
		}
	}


	/// <summary>
	/// Records the purchase level and UTC time, saves locally at once, and then sends a Buy event.
	/// A non-numeric id is reported as -1.
	/// </summary>
	private void OnOfferPurchased(string offerId, RewardOfferBanner rob = null)
	{
		var vault = ApiManager.Instance.UserData.LevelPassOfferCooldownVaultData;

		//record cooldown data
		if (!vault.ContainsKey(offerId))
			vault[offerId] = new CooldownVaultData();
		var cdata = vault[offerId];

		cdata.LastLevelPurchased = levelPassCounter;
		cdata.LastPurchaseTime = DateTime.UtcNow;

		ApiManager.Instance.SaveLocal();

		int ID = -1;
		if (!int.TryParse(offerId, out ID))
		{
			Log.Error("OnOfferPurchased bad int ID =" + offerId);
			ID = -1;
		}

		// Position is the banner's 1-based sibling index, matching the keys built in
		// GetJSONofferInfo.
		int idx = 1 + rob.gameObject.transform.GetSiblingIndex();
		int? goldUsed = null;
		int? cherryUsed = null;
		IEnumerable<RewardData> rewards = null;

		// The loop does not stop at the first match, so if several offers share an id, the last
		// one's rewards and cost stand.
		for (int i = 0; i < offers.Count; i++)
		{
			if (offers[i].Id == offerId)
			{
				rewards = offers[i].Reward;
				var costType = ParseOfferType(offers[i].Cost.Type);
				int cost = offers[i].Cost.Quantity;
				if (costType == OfferData.CostType.gold)
				{
					// Spending is reported as a negative change: a cost of 50 gold gives goldUsed
					// -50. Other cost types leave both values null.
					goldUsed = -cost;
				}
				if (costType == OfferData.CostType.cherry)
				{
					cherryUsed = -cost;
				}
			}
		}

		string info = GetJSONofferInfo(null);
		SendLevelPassAnalytic(CharmKingEventMonitor.EventActionType.Buy, -1, info, rewards, ID, idx, goldUsed, cherryUsed, rob.CostType);

		//Video offers purchased don't count as ads against placement metrics
		if (rob.CostType == OfferData.CostType.video)
		{
			Debug.Log("[LevelPassOfferDisplayClient] Sending analytics for LPO video offer");
			SendAdActionAnalytics(rewards);
		}
	}

	/// <summary>
	/// Builds a JSON object that maps each banner's 1-based sibling index to its integer offer id,
	/// for example {"1":12,"2":7}. Banners whose id is not a non-negative integer are logged and
	/// left out. With no argument it reads the registered banners.
	/// </summary>
	public string GetJSONofferInfo(List<BannerBase> Banners = null)
	{
		string strJSONret = "json not parsed, problem";
		Dictionary<string, int> Data = new Dictionary<string, int>();

		if (Banners == null)
		{
			Banners = GetRegisteredBannerList();
		}

		for (int i = 0; i < Banners.Count; i++)
		{
			string key = (1 + Banners[i].gameObject.transform.GetSiblingIndex()).ToString();
			int value = -1;
			if (!int.TryParse(Banners[i].OfferId, out value))
			{
				value = -1;
			}

			if(value < 0)
			{
				Log.Warning("GetJSONofferInfo() failed to parse OfferID from RewardOfferBanner, ignoring banner");
			}
			else
			{
				Data.Add(key, value);
			}
			Log.Message("..........Banner:" + i + " offer:" + value);
		}

		//serialize dictionary
		strJSONret = Json.Serialize(Data);
		Log.Message("=============GetJSONofferInfo() = >");
		Log.Message(strJSONret);

		return strJSONret;
	}

	//CACHING
	protected override void ParseConfig()
	{
		// Called by the base class whenever config is parsed, so the offer cache is rebuilt from
		// scratch each time.
		PopulateOffers();
	}

	/// <summary>
	/// Each child node under the offers key becomes one offer. Offers that throw while being built,
	/// or that end up without a reward list, are skipped. A negative sort group falls back to the
	/// client's default group.
	/// </summary>
	private void PopulateOffers()
	{
		offers.Clear();

		string offerRootKey = rootNodeKey + "." + offersKey;
		if (TGConfig.TryGetNode(offerRootKey, out TGConfigNode node))
		{
			foreach (var child in node)
			{
				//Create offer data from config
				if (!(child is TGConfigNode))
					continue;

				OfferData offer = null;
				try
				{
					offer = CreateOfferDataFromConfig(offerRootKey + "." + child.Name);
				}
				catch (Exception err)
				{
					Debug.LogError("Error while parsing level end offer " + child.Name + ": " + err);
					continue;
				}

				if (offer != null)
				{
					PopulateRewards((TGConfigNode)child, offer);
					if (offer.Reward == null)
						continue;

					if (offer.SortGroup < 0)
						offer.SortGroup = clientData.DefaultSortGroup;

					offers.Add(offer);
				}
				else
				{
					Debug.LogError("Level end offer " + child.Name + " is null");
				}
			}
		}
	}

	private void PopulateRewards(TGConfigNode node, OfferData offer)
	{
		if (node.TryGetNode(rewardKey, out TGConfigNode rewardNode))
		{
			// The reward list is filled through ref, with no cap on the number of entries. If the
			// reward node is absent, Reward is left as it was, null on a fresh offer, so
			// PopulateOffers drops that offer.
			if (!RewardData.TryGetRewardsListFromConfig(rootNodeKey + "." + offersKey + "." + node.Name + "." + rewardKey + ".", ref offer.Reward, int.MaxValue))
			{
				Debug.LogError("Level end offer " + node.Name + " could not parse rewards");
				return;
			}
		}
		else
		{
			Debug.LogError("Level end offer " + node.Name + " is missing rewards");
		}
	}

	/// <summary>
	/// Each optional field is set only when its lookup succeeds; otherwise the class default stays,
	/// such as -1 for UnlockLevel, Priority and SortGroup. The cost, cooldown and label sub-nodes
	/// are read with GetInt and GetString once the node exists.
	/// </summary>
	private OfferData CreateOfferDataFromConfig(string root)
	{
		// Ensures the trailing dot so that field names can be appended directly.
		if (!root.EndsWith("."))
			root += ".";

		OfferData offer = new OfferData();

		if (TGConfig.TryGetString(root + "id", out string id, string.Empty))
		{
			offer.Id = id;
		}

		if (TGConfig.TryGetBool(root + globalEnabledKey, out bool enabled, false))
		{
			offer.Enabled = enabled;
		}

		if (TGConfig.TryGetBool(root + "available", out bool available, false))
		{
			offer.Available = available;
		}

		if (TGConfig.TryGetInt(root + globalUnlockLevelKey, out int unlockLevel, 0))
		{
			offer.UnlockLevel = unlockLevel;
		}

		if (TGConfig.TryGetString(root + "name_key", out string nameKey, string.Empty))
		{
			offer.OfferNameLoc = nameKey;
		}

		if (TGConfig.TryGetInt(root + "priority", out int priority, 0))
		{
			offer.Priority = priority;
		}

		if (TGConfig.TryGetInt(root + "sort_group", out int sortGroup, 0))
		{
			offer.SortGroup = sortGroup;
		}

		string costRoot = root + "cost";
		if (TGConfig.TryGetNode(costRoot, out TGConfigNode costNode))
		{
			costRoot += ".";
			offer.Cost = new OfferData.CostData();
			offer.Cost.Quantity = TGConfig.GetInt(costRoot + "qty");
			offer.Cost.Type = TGConfig.GetString(costRoot + "cost_type");
		}

		string cooldownsRoot = root + "cooldowns";
		if (TGConfig.TryGetNode(cooldownsRoot, out TGConfigNode cooldownsNode))
		{
			cooldownsRoot += ".";
			offer.Cooldowns = new Dictionary<string, OfferData.CooldownData>();
			foreach (var child in cooldownsNode)
			{
				string reasonRoot = cooldownsRoot + child.Name + ".";
				OfferData.CooldownData data = new OfferData.CooldownData();
				data.PurchasedWitinLastLevels = TGConfig.GetInt(reasonRoot + "bought_in_last_lvls");
				data.PurchasedWitinLastMinutes = TGConfig.GetInt(reasonRoot + "bought_in_last_mins");
				data.ShownWitinLastLevels = TGConfig.GetInt(reasonRoot + "shown_in_last_lvls");
				data.ShownWitinLastMinutes = TGConfig.GetInt(reasonRoot + "shown_in_last_mins");
				offer.Cooldowns[child.Name] = data;
			}
		}

		if (TGConfig.TryGetBool(root + "is_value_chest", out bool isValueChest, false))
		{
			offer.IsValueChest = isValueChest;
		}

		if (TGConfig.TryGetString(root + "visual", out string visual, string.Empty))
		{
			offer.ChestVisual = visual;
		}

		string labelRoot = root + "label_callout";
		if (TGConfig.TryGetNode(labelRoot, out TGConfigNode labelNode))
		{
			labelRoot += ".";
			offer.Label = new OfferData.LabelData();
			offer.Label.BannerType = TGConfig.GetString(labelRoot + "banner_type");
			offer.Label.TextLocKey = TGConfig.GetString(labelRoot + "loc_key");
			offer.Label.Percent = TGConfig.GetInt(labelRoot + "percent");
		}

		if (TGConfig.TryGetString(root + "bg_color", out string bgColor, string.Empty))
		{
			offer.BackgroundColor = bgColor;
		}

		if (TGConfig.TryGetBool(root + "hide_qty", out bool hideQuantity, false))
		{
			offer.HideQuantityLabel = hideQuantity;
		}

		if (TGConfig.TryGetBool(root + "selected", out bool isSelected, false))
		{
			offer.IsSelectedByDefault = isSelected;
		}

		return offer;
	}

	/// <summary>
	/// Only eligible offers are logged here; CheckOfferEligibility itself logs the reason each
	/// other offer fails.
	/// </summary>
	public void PrintOfferEligibilities()
	{
		foreach (var offer in offers)
		{
			if (CheckOfferEligibility(offer))
				Debug.LogFormat("<color=green> [+] Offer: " + offer.Id + " " + offer.OfferNameLoc + " eligible</color>");
		}
	}
}
