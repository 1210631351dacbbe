/*
 * Describes one reward as a type, an amount and an optional item id, and reads rewards from config
 * as single entries, numbered lists or nested numbered lists. Each entry's path is a prefix plus
 * an index. Every list reader stops at the first index that fails to parse, so config entries must
 * be numbered from zero without gaps. Static type sets sort reward types into boosts, golden
 * charms, instant or duration buffs and time-based rewards. A coroutine can fly a reward callout
 * to the top bar's cherry counter before destroying it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using SyleRex.TG;
using SyleRex.TG.Tools;
using UnityEngine;

[Serializable]
public class RewardData {
	/// <summary>
	/// These sets back the Is* checks below. They are public and not readonly, so any change made
	/// to them elsewhere changes what those checks return.
	/// </summary>
	public static HashSet<RewardType> GoldenCharmTypes = new HashSet<RewardType>{ RewardType.golden_charm_0, RewardType.golden_charm_1, RewardType.golden_charm_2, RewardType.golden_charm_3, RewardType.golden_charm_4, RewardType.golden_charm_5, RewardType.golden_charm_6 };

	public static HashSet<RewardType> BoostTypes = new HashSet<RewardType> { RewardType.pgb_arrow_volley, RewardType.pgb_3moves, RewardType.pgb_magic_wand, RewardType.igb_arrow, RewardType.igb_super_volley, RewardType.igb_charm_bomb, RewardType.igb_super_charm_star, RewardType.crb_color_bomb, RewardType.crb_line_clear };

	public static HashSet<RewardType> TimeBasedReward = new HashSet<RewardType> { RewardType.unlimited_lives };

	public static HashSet<RewardType> InstantBuffs = new HashSet<RewardType> {
		RewardType.scrolls_multiplier_instant,
		RewardType.stars_multiplier_instant,
		RewardType.cb_multiplier_instant,
		RewardType.mm_multiplier_instant,
		RewardType.crowns_multiplier_instant,
		RewardType.badge_multiplier_instant
	};

	public static HashSet<RewardType> DurationBuffs = new HashSet<RewardType> {
		RewardType.scrolls_multiplier_duration,
		RewardType.stars_multiplier_duration,
		RewardType.cb_multiplier_duration,
		RewardType.mm_multiplier_duration,
		RewardType.crowns_multiplier_duration,
		RewardType.badge_multiplier_duration
	};
	
	public RewardType Type;

	public int Amount;

	/// <summary>
	/// Which item of the type is granted, for types with named items (a style, an emote, a storm
	/// upgrade).
	/// </summary>
	public string Id;

	/// <summary>
	/// TOTAL marks an unset type. It is also the exclusive bound in getRewardTypeFromName, so a
	/// name lookup never returns it.
	/// </summary>
	public RewardData() {
		Type = RewardType.TOTAL;
		Amount = 0;
	}

	public RewardData(RewardType type, int amount) {
		Type = type;
		Amount = amount;
	}

	public RewardData(RewardType type, int amount, string id) : this(type, amount) {
		Id = id;
	}

	/// <summary>
	/// After delay, the callout flies onto the top bar's counter of the type and is removed there,
	/// and the counter pops "+amount". Only cherries have such a counter; other callouts are just
	/// removed.
	/// </summary>
	public static void StartFlyingCallout(RectTransform callout, int amount, RewardType type, float delay) {
		GlobalCoroutiner.StartGlobalCoroutine(FlyCallout(callout, amount, type, delay));
	}

	static IEnumerator FlyCallout(RectTransform callout, int amount, RewardType type, float delay) {
		const float flyTime = 0.5f;
		yield return new WaitForSeconds(delay);
		// Only cherry rewards get a flight target. For any other type, or when the bar or its icon
		// is missing, the flight and the bump are skipped and the callout is just destroyed.
		CherryCounterTopBar bar = type == RewardType.cherry ? CherryCounterTopBar.m : null;
		if (bar != null && bar.CherryIconTransform != null) {
			Vector3 start = callout != null ? callout.position : Vector3.zero;
			// The loop also ends if the callout is destroyed mid-flight. Because time/flyTime
			// stays below 1, the last frame stops just short of the icon.
			for (float time = 0f; time < flyTime && callout != null; time += Time.deltaTime) {
				callout.position = Vector3.Lerp(start, bar.CherryIconTransform.position, time / flyTime);
				yield return null;
			}
			// The bump is sent even when the callout vanished before the flight finished.
			SharedCore.Messenger.Broadcast(CherryCounterTopBar.CherryTopBarBump, amount);
		}
		if (callout != null) {
			UnityEngine.Object.Destroy(callout.gameObject);
		}
	}

	public override string ToString() {
		return "RewardType: " + Type + " Amount: " + Amount;
	}

	public bool TypeMatches(RewardData other) {
		return other.Type == this.Type;
	}

	/// <summary>
	/// Reads "&lt;prefix&gt;reward_type" and "&lt;prefix&gt;qty" from the given event, or from
	/// global config when no event is given. It succeeds only if both keys exist and the type
	/// string parses as a RewardType. An unknown type name throws inside the try and gives false.
	/// </summary>
	public static bool TryGetRewardFromConfig(string pathPrefix, out RewardData resultOut, TGBaseGameEvent gameEvent = null) {
		// add "." if missing
		if (pathPrefix.Last() != '.') {
			pathPrefix += '.';
		}

		string reward_type;
		if ((gameEvent == null ? TGConfig.TryGetString(pathPrefix + "reward_type", out reward_type) : gameEvent.TryGetString(pathPrefix + "reward_type", out reward_type))) {
			try {
				RewardData rewardData = new RewardData();
				bool qtyFieldParsed = (gameEvent == null ? TGConfig.TryGetInt(pathPrefix + "qty", out rewardData.Amount) : gameEvent.TryGetInt(pathPrefix + "qty", out rewardData.Amount));
				rewardData.Type = (RewardType)Enum.Parse(typeof(RewardType), reward_type);

				if (qtyFieldParsed) {
					resultOut = rewardData;
					return true;
				}
			}
			catch {
				// nothing to catch
			}
		}

		resultOut = null;
		return false;
	}

	/// <summary>
	/// Appends rewards read from path.0, path.1 and so on, up to maxParse entries, and stops at the
	/// first index that fails. A null list is created first, so the caller gets a list even when
	/// nothing parses. Returns true if at least one reward was added.
	/// </summary>
	public static bool TryGetRewardsListFromConfig(string path, ref List<RewardData> rewards, int maxParse, TGBaseGameEvent gameEvent = null) {
		// add "." if missing
		if (path.Last() != '.') {
			path += '.';
		}

		bool parsedSomethingSuccessfully = false;
		if (rewards == null) {
			rewards = new List<RewardData>();
		}

		for (int i = 0; i < maxParse; i++) {
			RewardData lootItem;
			if (!TryGetRewardFromConfig(path + i, out lootItem, gameEvent)) {
				break;
			}

			rewards.Add(lootItem);
			parsedSomethingSuccessfully = true;
		}

		return parsedSomethingSuccessfully;
	}

	/// <summary>
	/// Reads groups from path + i + "." + j. For example, "rewards." gives
	/// "rewards.0.0.reward_type". No dot is added after path, so the caller must supply it.
	/// maxParse bounds both the group index and the entry index. Reading stops at the first group
	/// whose entry 0 fails, and only global config is read.
	/// </summary>
	public static void TryGetRewardsListFromConfig(string path, ref List<List<RewardData>> rewards, int maxParse) {
		if (rewards == null) {
			rewards = new List<List<RewardData>>();
		}

		for (int i = 0; i < maxParse; i++) {
			List<RewardData> rewardsList = new List<RewardData>();
			string new_path = path + i + ".";
			if (!TryGetRewardsListFromConfig(new_path, ref rewardsList, maxParse)) {
				break;
			}

			rewards.Add(rewardsList);
		}
	}

	public struct RewardSet {
		public IEnumerable<RewardData> Rewards;
		public string LocalizedName;
	}

	/// <summary>
	/// Produces one visual per child of the event's "rewards" node, in node order. A missing or
	/// unknown "visual" falls back to bronze_chest and logs an error. Returns false only when there
	/// are no children, which includes the case where the node itself is missing.
	/// </summary>
	public static bool TryGetRewardVisualFromConfig(out List<RewardVisual> rewardTypes, TGBaseGameEvent gameEvent) {
		List<RewardVisual> results = new List<RewardVisual>();
		var rewardsNode = gameEvent.GetNode("rewards");
		if (rewardsNode != null) {
			foreach (TGConfigVariable nodes in rewardsNode) {
				TGConfigNode node = nodes as TGConfigNode;
				RewardVisual resultRewardVisual = RewardVisual.bronze_chest;
				string rewardTypeNameFromConfig;
				if (node.TryGetString("visual", out rewardTypeNameFromConfig) && Enum.IsDefined(typeof(RewardVisual), rewardTypeNameFromConfig)) {
					resultRewardVisual = (RewardVisual)Enum.Parse(typeof(RewardVisual), rewardTypeNameFromConfig);
				} else {
					Log.Error("missing visual node for event "+ gameEvent.Id + " bronze chest view will be used as default. Please add visual in Octopus");
				}
				results.Add(resultRewardVisual);
			}
		} else {
			Log.Error(" rewards node == null");
		}
		rewardTypes = results;
		return rewardTypes.Any();
	}

	/// <summary>
	/// Follows the same rules as the path-based overload, but reads the reward_type and qty keys
	/// directly from the given node.
	/// </summary>
	public static bool TryGetRewardFromConfig(TGConfigNode node, out RewardData resultOut) {
		string reward_type;
		if (node.TryGetString("reward_type", out reward_type)) {
			try {
				RewardData rewardData = new RewardData();
				var qtyFieldParsed = node.TryGetInt("qty", out rewardData.Amount);
				rewardData.Type = (RewardType)Enum.Parse(typeof(RewardType), reward_type);

				if (qtyFieldParsed) {
					resultOut = rewardData;
					return true;
				}
			}
			catch {
				// nothing to catch
			}
		}

		resultOut = null;
		return false;
	}
	
	public static bool IsInstantBuff(RewardType type) {
		return InstantBuffs.Contains(type);
	}
	
	public static bool IsDurationBuff(RewardType type) {
		return DurationBuffs.Contains(type);
	}
	
	public static bool IsBuff(RewardType type) {
		return IsInstantBuff(type) || IsDurationBuff(type);
	}
	
	public static bool IsBoost(RewardType type) {
		return BoostTypes.Contains(type);
	}

	public static bool IsGoldenCharm(RewardType type) {
		return GoldenCharmTypes.Contains(type);
	}

	public static bool IsTimeBasedReward(RewardType type) {
		return TimeBasedReward.Contains(type);
	}
	
	/// <summary>
	/// Enum.IsDefined needs the exact, case-sensitive member name. Any other string logs an error
	/// and returns unspecified rather than throwing.
	/// </summary>
	public static RewardVisual ParseRewardVisual(string rewardVisual) {
		if (Enum.IsDefined(typeof(RewardVisual), rewardVisual)) {
			return (RewardVisual)Enum.Parse(typeof(RewardVisual), rewardVisual);
		}
		Log.Error("Not recorganized rewardVisual: " + rewardVisual);
		return RewardVisual.unspecified;
	}
	
	
	/// <summary>
	/// Lowercases the input and compares it with each member name for values from 0 up to TOTAL.
	/// For example, "Cherry" finds RewardType.cherry. Names with capitals never match, and anything
	/// not found gives undefined.
	/// </summary>
	public static RewardType getRewardTypeFromName(string typeName) {
		typeName = typeName.ToLower();
		for (int i = 0; i < (int)RewardType.TOTAL; i++) {
			if (typeName == ((RewardType)i).ToString()) {
				return (RewardType)i;
			}
		}

		return RewardType.undefined;
	}
}
