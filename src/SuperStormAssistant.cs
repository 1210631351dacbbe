/*
 * Keeps the player's storm charges and upgrades and launches the storm when a level starts. The
 * charge threshold and target counts come from config paths, adjusted by how many upgrade ids the
 * player holds. Level-end and reward-box messages award charges. Once the charges reach the
 * threshold, the additional-boost intro message queues ActivateSuperStorm. That coroutine spawns
 * the storm UI, picks random slots, hands them to SuperStorm, waits for its done message, finishes
 * the session step and zeroes the charges. SuperStorm calls EnchantRoutine and SizzleObject back
 * during its sequence.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using SyleRex.TG;
using SharedCore;
using UnityEngine;

public class SuperStormAssistant : MonoService<SuperStormAssistant>
{
	public GameObject StormUiPrefabForTest;
	public GameObject sizzlePrefabVfx;
	public Camera GameCam;
	[SerializeField] private Sprite _chargeIcon;
	public Transform UiParentContainer;

    public GameObject PrefabEnchantSlotOverlay;
	
	/// <summary>
	/// Priority given to the charge entry in the level rewards box.
	/// </summary>
	[SerializeField] private int _defaultChargeAreYouSurePriority = -10;
	[SerializeField] private int _baseChargesAwarded = 1;

	/// <summary>
	/// Config keys are built from one base path, so renaming the base moves all three lookups.
	/// </summary>
	private const string _configBasePath = "features.claude_abilities.superstorm";
	private const string _chargeActivationThresholdPath = _configBasePath + ".charge_activation_threshold";
	private const string _thunderEnchantBaseTargetsPath = _configBasePath + ".thunder_enchant_targets";
	private const string _lightningBoltBaseTargetsPath = _configBasePath + ".lightning_bolt_targets";

	public const string SuperStormChargesAwarded = "SuperStormAssistant.SuperStormChargesAwarded";

	
	/// <summary>
	/// Created in Awake; every unlock, charge and upgrade member reads it.
	/// </summary>
	private SuperStormAssistantUserData _userData;
	readonly string _logPrefix = "[SuperStormAssistant]";

	/// <summary>
	/// True once the session's move count is above zero.
	/// </summary>
	private bool UserQuitLevel => SessionAssistant.main.movesCount > 0;

    /// <summary>
    /// The storm fires only when it is unlocked and the charges reach the current, upgrade-reduced
    /// threshold.
    /// </summary>
    public bool IsSuperStormActive
    {
        get
        {
            return IsUnlocked && CurrentChargeCount >= ChargeActivationThreshold;
        }
    }

    public bool IsUnlocked => _userData.IsUnlocked;
    public int CurrentChargeCount => _userData.SuperStormCharges;
    /// <summary>
    /// Amount from the latest GrantCharges call; cleared at level start and by
    /// ResetRecentChargeDelta.
    /// </summary>
    private int _recentChargeDelta = 0;
    public int RecentChargeDelta
    {
        get
        {
            return _recentChargeDelta;
        }
    }
    
    public void ResetRecentChargeDelta()
    {
        _recentChargeDelta = 0;
    }

	/// <summary>
	/// The config threshold minus one per reduction upgrade id. Example: a threshold of 5 with two
	/// reduction ids gives 3. A missing key is logged as an error.
	/// </summary>
	public int ChargeActivationThreshold
	{
		get
		{
			if (!TGConfig.TryGetInt(_chargeActivationThresholdPath, out int threshold))
			{
				LogError($"Could not find charge activation threshold at path: {_chargeActivationThresholdPath}");
			}

			threshold -= GetChargeActivationReduction();
			return threshold;
		}
	}

	/// <summary>
	/// The config count plus one per thunder upgrade id, e.g. 3 plus two upgrades gives 5.
	/// </summary>
	public int ThunderEnchantTargets
	{
		get
		{
			if (!TGConfig.TryGetInt(_thunderEnchantBaseTargetsPath, out int targets))
			{
				LogError($"Could not find thunder enchant base targets at path: {_thunderEnchantBaseTargetsPath}");
			}

			targets += GetThunderEnchantUpgradeCount();
			return targets;
		}
	}

	/// <summary>
	/// The config count plus one per bolt upgrade id, so each distinct reward adds one bolt target.
	/// </summary>
	public int LightningBoltTargets
	{
		get
		{
			if (!TGConfig.TryGetInt(_lightningBoltBaseTargetsPath, out int targets))
			{
				LogError($"Could not find lightning bolt base targets at path: {_lightningBoltBaseTargetsPath}");
			}

			targets += GetLightningBoltUpgradeCount();
			return targets;
		}
	}

	private int GetChargeActivationReduction()
	{
		return _userData.ChargeThresholdReductionUpgradeIds.Count;
	}

	private int GetLightningBoltUpgradeCount()
	{
		return _userData.LightningBoltUpgradeIds.Count;
	}

	private int GetThunderEnchantUpgradeCount()
	{
		return _userData.ThunderEnchantUpgradeIds.Count;
	}

	protected override void Awake()
	{
		base.Awake();

		_userData = new SuperStormAssistantUserData();
	}

	private void OnEnable()
	{
		// Each subscription here is paired with a removal in OnDisable.
		Messenger.AddListener(SessionAssistantEvents.OnLevelStarted, OnLevelStart);
		Messenger.AddListener<bool>("SessionAssistant.LevelEndedEvent", OnLevelEnd);
		Messenger.AddListener("LevelRewardsBox.LevelRewardsBoxRequestEvent", ReactToLevelRewardsBox);
		Messenger.AddListener(IBoostAdditionBehaviourEvents.OnRequestAdditionalBoostIntro, OnRequestAdditionalBoostIntro);
	}
    
	private void OnDisable()
	{
		Messenger.RemoveListener(SessionAssistantEvents.OnLevelStarted, OnLevelStart);
		Messenger.RemoveListener<bool>("SessionAssistant.LevelEndedEvent", OnLevelEnd);
		Messenger.RemoveListener("LevelRewardsBox.LevelRewardsBoxRequestEvent", ReactToLevelRewardsBox);
		Messenger.RemoveListener(IBoostAdditionBehaviourEvents.OnRequestAdditionalBoostIntro, OnRequestAdditionalBoostIntro);
	}

	/// <summary>
	/// A charged storm strikes at the level's start, with the additional boosts (its source is
	/// Boost.AdditionalBoostSource.SuperStorm).
	/// </summary>
	private void OnRequestAdditionalBoostIntro()
	{
		if (IsSuperStormActive)
			Messenger.Broadcast<IEnumerator>(IBoostAdditionBehaviourEvents.OnAdditionalBoostIntroAdded, ActivateSuperStorm());
	}

	private void OnLevelStart() {
        _recentChargeDelta = 0;
	}
	
	/// <summary>
	/// Nothing is awarded when the storm is locked or the move count is above zero. Otherwise a
	/// pass awards the base amount times the first-try multiplier, e.g. 1 × 3 = 3, and a loss
	/// awards the base amount alone.
	/// </summary>
	private void OnLevelEnd(bool levelPassed) {
		if (!IsUnlocked || UserQuitLevel) {
			return;
		}

		int amountToReward = levelPassed ? _baseChargesAwarded * MonoSingleton<FirstTryMultiplierAssistant>.Instance.CachedMultiplier : _baseChargesAwarded;
		
		var rewardData = new RewardData { Type = RewardType.superstorm_charge, Amount = amountToReward};
		MonoService<RewardAssistant>.Instance.GrantReward(rewardData, true);
	} 

	/// <summary>
	/// A completed level, or any moves made, shows the entry whenever the storm is unlocked.
	/// Otherwise it is shown only when the multiplier exceeds 1. The entry always displays the base
	/// amount and is marked buffable.
	/// </summary>
	private void ReactToLevelRewardsBox()
	{
		bool shouldDisplayRewardBox = false;
		var hasPlayerCompletedLevel = SessionAssistant.RecentlyPlayedLevelState == SessionAssistant.GameOverState.Succeeded;
		
		if (hasPlayerCompletedLevel || UserQuitLevel) {
			shouldDisplayRewardBox = IsUnlocked;
		} else {
			// Add charge to the LB only if it's worth it (so we display the correct amount)
			shouldDisplayRewardBox = IsUnlocked && MonoSingleton<FirstTryMultiplierAssistant>.Instance.CachedMultiplier > 1;
		}

		if (shouldDisplayRewardBox) {
			var levelRewardData = new LevelRewardsBox.LevelRewardData {
				Icon = _chargeIcon,
				Amount = _baseChargesAwarded,
				Priority = _defaultChargeAreYouSurePriority,
				IsBuffable = true,
				Type = LevelRewardsBox.LevelRewardsBoxTypes.CORE
			};
            
			LevelRewardsBox.RegisterReward(levelRewardData);
		}
	}

	/// <summary>
	/// These steps must keep their order: targets are set and the camera is bound before waiting on
	/// IsInit and starting the sequence, and charges are cleared only after the session step
	/// finishes. An early exit skips analytics and leaves the charges untouched.
	/// </summary>
	public IEnumerator ActivateSuperStorm()
	{
		if (StormUiPrefabForTest == null) {
			yield break;
		}
        Log("SuperStorm spawn !");
		GameObject storm = Instantiate(StormUiPrefabForTest, UiParentContainer);
		if (storm == null) {
			yield break;
		}

		storm.SetActive(true);
		SuperStorm ss = storm.GetComponentInChildren<SuperStorm>();
		if (ss == null) {
			yield break;
		}
		MonoService<AnalyticsAssistant>.Instance.RegisterEventMonitor<AutoBoostEventMonitor>( AutoBoostEventMonitor.AutoBoostEventArgs.Create(Boost.AdditionalBoostSource.SuperStorm, null) );

		var thunderSlots = GetThunderEnchantTargets();
		var lightningSlots = GetLightningBoltTargets();
		
		// The stats count the slots actually picked, which can be fewer than the configured
		// targets.
		GameplayData.Instance.slotsLightningCleared += lightningSlots.Count;
		GameplayData.Instance.slotsThunderEnchanted += thunderSlots.Count;
		
		ss.SetThunderAndLightningTargets(thunderSlots, lightningSlots);
		
		ss.SetGameCam(GameCam);
		// IsInit is set by SuperStorm's OnEnable, which runs on the SetActive call above, so this
		// wait normally ends at once.
		yield return new WaitUntil(() => ss.IsInit == true);
		StartCoroutine(ss.RunStormEffectSequence());
		
		yield return new WaitUntilMessageReceived(SuperStorm.SuperStormDoneMessage);
		// Reads the wait time from SuperStorm.Instance, the storm that was enabled most recently.
		yield return new WaitForSeconds(SuperStorm.Instance.crushWaitTime);
		yield return SessionAssistant.main.FinishSuperStormStep();
		ClearCurrentCharges();
	}

	private void ClearCurrentCharges()
	{
		_userData.SuperStormCharges = 0;
		Messenger.Broadcast("SuperStormCounterUpdateText");
		MonoSingleton<ApiManager>.Instance.Save();
	}

	/// <summary>
	/// Shuffles the slots that the arrow-volley booster can target and takes up to
	/// LightningBoltTargets. If that is not enough, it fills the rest from collectable chips that
	/// are not level targets. Example: with 4 wanted and 3 valid slots, one collectable is added.
	/// </summary>
	List<Slot> GetLightningBoltTargets()
	{
		var boltTargets = Slot.GetFiltered(s => IBoosterLogic.CanBeTarget(s, Boost.Type.PGBArrowVolley));

		var rnd = SessionAssistant.rnd;
		// Shuffling orders by draws from SessionAssistant.rnd, so the picks follow that shared
		// generator.
		var selectedBoltTargets = boltTargets.OrderBy(x => rnd.Next()).Take(LightningBoltTargets).ToList();
			
		if (selectedBoltTargets.Count < LightningBoltTargets)
		{
			var otherAssistedCollectables = Slot.GetFiltered(s =>
				s.chip && s.chip.collectableChip && !LevelProfile.Main.IsTarget(s.chip.collectableChip, true));

			selectedBoltTargets.AddRange(otherAssistedCollectables.OrderBy(x => rnd.Next())
				.Take(LightningBoltTargets - selectedBoltTargets.Count));
		}

		return selectedBoltTargets;
	}

	/// <summary>
	/// Collects slots whose chip or block accepts the magic-wand booster, then shuffles them and
	/// takes up to ThunderEnchantTargets.
	/// </summary>
	List<Slot> GetThunderEnchantTargets()
	{
		var thunderTargets = new List<Slot>();
		foreach (var slot in Slot.all)
		{
			bool cTarget = slot.chip && slot.chip.logic.CanBeTargetOfBoost(Boost.Type.PGBMagicWand);
			bool bTarget = slot.block && slot.block.CanBeTargetOfBoost(Boost.Type.PGBMagicWand);
			if (cTarget || bTarget)
            {
				thunderTargets.Add(slot);
			}
		}

		var rnd = SessionAssistant.rnd;
		var selectedThunderTargets = thunderTargets.OrderBy(x => rnd.Next()).Take(ThunderEnchantTargets).ToList();
		return selectedThunderTargets;
	}

	/// <summary>
	/// Fades an overlay in over 0.4 s, enchants the slot at full opacity, fades the overlay out
	/// over 0.8 s and then destroys it. The prefab needs a SpriteRenderer. Lerp clamps, so a long
	/// final frame lands at full or zero alpha.
	/// </summary>
	public IEnumerator EnchantRoutine(Slot s)
	{
        GameObject slotOverlay = Instantiate(PrefabEnchantSlotOverlay);
        SpriteRenderer slotOverlaySprite = slotOverlay.GetComponent<SpriteRenderer>();

        slotOverlay.transform.position = s.transform.position;
        Color invisibleColor = new Color(1, 1, 1, 0);
        Color visibleColor = Color.white;
		
        slotOverlaySprite.color = invisibleColor;
        float fadeInDuration = 0.4f;
        float fadeOutDuration = 0.8f;

        float t = 0f;

        while (t < fadeInDuration)
        {
            t += Time.deltaTime;
            slotOverlaySprite.color = Color.Lerp(invisibleColor, visibleColor, t / fadeInDuration);
            yield return null;
        }

        Enchanter.Enchant(s.coord);

        t = 0f;
        while (t < fadeOutDuration)
        {
            t += Time.deltaTime;
            slotOverlaySprite.color = Color.Lerp(visibleColor, invisibleColor, t / fadeOutDuration);
            yield return null;
        }

        Destroy(slotOverlay);
    }

	/// <summary>
	/// Charges are set equal to the current threshold, so IsSuperStormActive is true right after
	/// unlocking.
	/// </summary>
	public void RewardSuperStormUnlock()
	{
		_userData.IsUnlocked = true;
		
		// Grant initial charges to skip player tutorial for ability
		_userData.SuperStormCharges = ChargeActivationThreshold;
	}

	/// <summary>
	/// Charges are capped at the threshold: with 4 of 5 and 3 awarded, the count becomes 5.
	/// RecentChargeDelta keeps the awarded amount, not the capped gain.
	/// </summary>
	public void GrantCharges(RewardData reward)
	{
        _recentChargeDelta = reward.Amount;
		_userData.SuperStormCharges = System.Math.Min(_userData.SuperStormCharges + reward.Amount, ChargeActivationThreshold);
		Messenger.Broadcast(SuperStormChargesAwarded);
	}

	/// <summary>
	/// Each reward id counts once; after the threshold drops, any charges above it are lowered to
	/// match.
	/// </summary>
	public void RewardReduceChargeThreshold(RewardData rewardData)
	{
		if (!_userData.ChargeThresholdReductionUpgradeIds.Contains(rewardData.Id))
		{
			_userData.ChargeThresholdReductionUpgradeIds.Add(rewardData.Id);
			if (_userData.SuperStormCharges > ChargeActivationThreshold)
			{
				_userData.SuperStormCharges = ChargeActivationThreshold;
			}
		}
	}

	/// <summary>
	/// Duplicate ids are ignored, so each distinct reward adds at most one target.
	/// </summary>
	public void RewardLightningBoltTarget(RewardData reward)
	{
		if (!_userData.LightningBoltUpgradeIds.Contains(reward.Id))
		{
			_userData.LightningBoltUpgradeIds.Add(reward.Id);
		}
	}

	public void RewardThunderEnchantTarget(RewardData reward)
	{
		if (!_userData.ThunderEnchantUpgradeIds.Contains(reward.Id))
		{
			_userData.ThunderEnchantUpgradeIds.Add(reward.Id);
		}
	}
	
	string FormatMessage(string message)
	{
		return string.Format("{0} {1}", _logPrefix, message);
	}
		
	void Log(string message)
	{
		string logMessage = FormatMessage(message);
		Debug.Log(logMessage);
	}

	void LogWarning(string message)
	{
		string logMessage = FormatMessage(message);
		Debug.LogWarning(logMessage);
	}

	void LogError(string message)
	{
		string logMessage = FormatMessage(message);
		Debug.LogError(logMessage);
	}

	
    public void MarkSuperStormAbilityTutorialDisplayed()
    {
        MonoSingleton<ApiManager>.main.IsSuperStormAbilityTutorialDisplayed = true;
        MonoSingleton<ApiManager>.main.SaveLocal();
    }

    /// <summary>
    /// True only while the storm is ready and the tutorial flag is still unset.
    /// </summary>
    public bool IsNeedToDisplaySuperStormAbilityTutorial()
    {
        return MonoSingleton<ApiManager>.main.IsSuperStormAbilityTutorialDisplayed == false && IsSuperStormActive;
    }

	/// <summary>
	/// The effect is parented to tran and moved to the last sibling position, which in UI
	/// hierarchies draws it above earlier siblings; SuperStorm passes 1.5 instead of the default.
	/// </summary>
	public void SizzleObject(Transform tran, float duration = 21)
	{
        if (tran != null && sizzlePrefabVfx != null) {
			Log("add sizzle to gameObject "+tran.gameObject.name);
			GameObject vfx = Instantiate(sizzlePrefabVfx, tran);
			if (vfx) {
				vfx.transform.SetAsLastSibling();
				SizzleRect sizzle = vfx.GetComponentInChildren<SizzleRect>();
				if (sizzle != null) {
					sizzle.Setup(duration);
				}
			}
		}	
	}	
}
