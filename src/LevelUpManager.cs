/*
 * Tracks level-up upgrades that become claimable by owning enough styles. Upgrade objects come
 * from a serialized list keyed by id, and each config entry under the upgrades path fills in its
 * threshold, rewards and chest visual before the cache is sorted by threshold. Config is first
 * read once the API is initialised and logged in, and again on each config update. Claiming grants
 * rewards through a chest flow, a reward screen or silently, then records the id in saved user
 * data. Remote ids are merged the same way, and a one-time tutorial points the player at the
 * upgrades screen.
 */
using SyleRex.TG;
using SharedCore;
using SharedCore.FiniteStateMachine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class LevelUpManager : MonoService<LevelUpManager>
{
    [SerializeField]private StateData CollectionScreenStateData;

    /// <summary>
    /// Returns the live list held in user data, so adding or clearing here changes what gets saved;
    /// saving is done separately by the callers.
    /// </summary>
    public List<string> ReceivedUpgrades
    {
        get
        {
            return ApiManager.Instance.UserData.ReceivedUpgradeIds;
        }
    }

    [SerializeField] private List<LevelUpgradeRewardData> _rewardUpgrades = new List<LevelUpgradeRewardData>();

    private const string _configUpgradesPath = "features.claude_upgrades";

    private const string _logPrefix = "[LevelUp]";

    Dictionary<string, LevelUpgradeRewardData> _cachedRewardUpgradesMap;

    /// <summary>
    /// Built once from the serialized list on first access; a duplicate id is logged and the first
    /// entry with that id is kept. It stays null while the serialized list is empty, and later
    /// edits to that list are not picked up.
    /// </summary>
    Dictionary<string, LevelUpgradeRewardData> _rewardUpgradesMap
    {
        get

        {
            if(_cachedRewardUpgradesMap == null && _rewardUpgrades.Count > 0)
            {
                _cachedRewardUpgradesMap = new Dictionary<string, LevelUpgradeRewardData>();
                foreach (var reward in _rewardUpgrades)
                {
                    if (_cachedRewardUpgradesMap.ContainsKey(reward.Id))
                    {
                        Log.Error(_logPrefix, "Duplicate upgrade RewardUnit ID: " + reward.Id);
                        continue;
                    }
                    _cachedRewardUpgradesMap[reward.Id] = reward;
                }
            }

            return _cachedRewardUpgradesMap;
        }
    }

    /// <summary>
    /// Sorted by threshold, lowest first, after each load; empty until config has been read.
    /// </summary>
    List<LevelUpgradeRewardData> _cachedConfigUpgrades = new List<LevelUpgradeRewardData>();

    #region FLOW

    private void OnEnable()
    {
        Messenger.AddListener<State>("MessengerEvents.FiniteStateMachine.OnStateChanged_State", OnStateChanged);

        // Config is only read after the API is initialised and logged in, so the first load waits
        // in a coroutine.
        StartCoroutine(WaitAndGetUpgrades());

        Messenger.AddListener("ApiManager.OnConfigUpdated", GetAndCacheConfigUpgrades);
    }
    private void OnDisable()
    {

        Messenger.RemoveListener<State>("MessengerEvents.FiniteStateMachine.OnStateChanged_State", OnStateChanged);

        Messenger.RemoveListener("ApiManager.OnConfigUpdated", GetAndCacheConfigUpgrades);

    }

    void OnStateChanged(State to)
    {

    }

    #endregion

    #region UPGRADE_DATA

    IEnumerator WaitAndGetUpgrades()
    {
        while (!ApiManager.IsInit || !ApiManager.IsLoggedIn)
        {
            yield return null;
        }

        GetAndCacheConfigUpgrades();
    }

    /// <summary>
    /// Rebuilds the cache from config. Each config child must match an id in the serialized list or
    /// it is skipped with an error. Threshold, rewards and chest visual are written onto the
    /// serialized object itself, so they persist between reloads; a missing threshold leaves -1 and
    /// a missing visual leaves an empty string.
    /// </summary>
    void GetAndCacheConfigUpgrades()
    {
        _cachedConfigUpgrades.Clear();

        if (!TGConfig.TryGetNode(_configUpgradesPath, out TGConfigNode upgradesNode))
        {
            Log.Message(_logPrefix, "claude_upgrades not present in config, can't populate list");
            return;
        }

        foreach (TGConfigVariable upgrade in upgradesNode)
        {
            string upgradeId = upgrade.Name;
            if (!_rewardUpgradesMap.ContainsKey(upgradeId))
            {
                Log.Error(_logPrefix, "Corresponding RewardUnit not found for config upgrade ID: " + upgradeId);
                continue;
            }

            LevelUpgradeRewardData upData = _rewardUpgradesMap[upgradeId];

            string upgradePath = _configUpgradesPath + "." + upgradeId;

            int threshold = -1;
            if (!TGConfig.TryGetInt(upgradePath + ".threshold", out threshold, threshold))
            {
                Log.Error(_logPrefix, "Missing threshold for config upgrade ID: " + upgradeId);
            }
            upData.Threshold = threshold;

            List<RewardData> rewards = new List<RewardData>();
            if (!RewardData.TryGetRewardsListFromConfig(upgradePath + ".rewards", ref rewards, 99))
            {
                Log.Error(_logPrefix, "Missing rewards for config upgrade ID: " + upgradeId);
            }
            upData.Rewards = rewards;

            string chestVisual;
            TGConfig.TryGetString(upgradePath + ".rewards.visual", out chestVisual, string.Empty);
            upData.ChestVisual = chestVisual;

            _cachedConfigUpgrades.Add(upData);
        }

        if(_cachedConfigUpgrades.Count > 1)
        {
            // Orders thresholds lowest first, which GetCurrentThresholdData relies on when it
            // takes the first upgrade not owned.
            _cachedConfigUpgrades.Sort(delegate (LevelUpgradeRewardData a, LevelUpgradeRewardData b) {  return a.Threshold < b.Threshold ? -1 : 1; });
        }

    }

    /// <summary>
    /// Reloads whenever the cache is empty, so with no upgrades node in config every call reads
    /// config again.
    /// </summary>
    public List<LevelUpgradeRewardData> GetConfigUpgrades()
    {
        if(_cachedConfigUpgrades == null || _cachedConfigUpgrades.Count == 0)
        {
            GetAndCacheConfigUpgrades();
        }
        return _cachedConfigUpgrades;
    }

    /// <summary>
    /// Adds, saves and broadcasts only for a new id; a repeated id only gets a warning.
    /// </summary>
    void MarkUpgradeReceived(string upgradeId)
    {
        if (!ReceivedUpgrades.Contains(upgradeId))
        {
            ReceivedUpgrades.Add(upgradeId);
            ApiManager.Instance.Save();
            Messenger.Broadcast("MessengerEvents.LevelUpManager.OnUpgradeReceived");
        }
        else
        {
            Log.Warning(_logPrefix, "Received upgrades already contains this upgrade, did you mean to award it again? ID: " + upgradeId);
        }
    }

    /// <summary>
    /// Static so it can run before this service exists. It collects remote ids missing locally and,
    /// only if there are any, schedules the grant on the API manager's coroutine runner, which
    /// waits until an instance is available.
    /// </summary>
    public static void MergeReceivedUpgrades(List<string> remoteUpgrades)
    {
        List<string> localUpgrades = ApiManager.Instance.UserData.ReceivedUpgradeIds;
        List<string> mergedUpgradesToReward = null;

        foreach (string upgradeId in remoteUpgrades)
        {
            if (!localUpgrades.Contains(upgradeId))
            {
                if (mergedUpgradesToReward == null)
                {
                    mergedUpgradesToReward = new List<string>();
                }
                mergedUpgradesToReward.Add(upgradeId);
            }
        }

        if (mergedUpgradesToReward != null)
        {
            ApiManager.Instance.StartCoroutine(WaitRewardMergedUpgrades(mergedUpgradesToReward));
        }
    }

    static IEnumerator WaitRewardMergedUpgrades(List<string> mergedUpgradesToReward)
    {
        yield return new WaitUntil(HasInstance);

        Instance.RewardMergedUpgrades(mergedUpgradesToReward);
    }

    /// <summary>
    /// Rechecks each id against the received list, which may have changed while waiting, and
    /// silently claims only ids found among the config upgrades; others are skipped.
    /// </summary>
    void RewardMergedUpgrades(List<string> mergedUpgradesToReward)
    {
        var configUpgrades = GetConfigUpgrades();

        foreach (string id in mergedUpgradesToReward)
        {
            // we currently have the upgrade
            if (ReceivedUpgrades.Contains(id))
                continue;

            // figure our what upgrade this is
            LevelUpgradeRewardData mergedUpgrade = configUpgrades.FirstOrDefault(d => d.Id == id);

            if (mergedUpgrade != null)
            {
                ClaimUpgrade(mergedUpgrade, () => { Log.Message(_logPrefix, "Granted merged upgrade ID: " + id); }, silent: true);
            }
        }
    }

    #endregion

    #region CLAIMABLE_UPGRADES

    /// <summary>
    /// Returns the analytics code of the first reward whose type appears in the switch, or null for
    /// a null or empty list or when no type matches. Example: rewards whose first matching type is
    /// superstorm_lightning_bolt_upgrade give 2.
    /// </summary>
    int? UpgradeTypeToAnalyticsId(List<RewardData> rewards)
    {
        if (rewards != null && rewards.Count > 0)
        {
            foreach (var r in rewards)
            {
                switch (r.Type)
                {
                    case RewardType.superstorm_unlock: return 1;
                    case RewardType.superstorm_lightning_bolt_upgrade: return 2;
                    case RewardType.superstorm_thunder_enchant_upgrade: return 3;
                    case RewardType.superstorm_reduce_charge_threshold: return 4;
                    case RewardType.claude_emote: return 5;
                }
            }
        }

        return null;
    }
    
    /// <summary>
    /// Screen type 1 is reported when a chest visual is set and 2 otherwise, and zero counts of
    /// bolt or enchant upgrades are reported as null. The analytics event is registered before any
    /// reward is shown, and the upgrade is marked received in this same call rather than from
    /// onClaimed.
    /// </summary>
    public void ClaimUpgrade(LevelUpgradeRewardData data, System.Action onClaimed, bool silent = false)
    {
        bool hasChest = !string.IsNullOrEmpty(data.ChestVisual);
        int rewardScreenType = hasChest ? 1 : 2;

        var upgradeType = UpgradeTypeToAnalyticsId(data.Rewards);

        int? lvlBoltCount = data.Rewards.Count(r => r.Type == RewardType.superstorm_lightning_bolt_upgrade);
        if (lvlBoltCount != null && lvlBoltCount <= 0)
        {
            lvlBoltCount = null;
        }

        int? enchantCount = data.Rewards.Count(r => r.Type == RewardType.superstorm_thunder_enchant_upgrade);
        if (enchantCount != null && enchantCount <= 0)
        {
            enchantCount = null;
        }


        AnalyticsAssistant.Instance.RegisterEventMonitor<LevelUpgradeEventMonitor>(
            LevelUpgradeEventMonitor.LevelUpgradeEventMonitorEventArgs.Create(
                    data.Rewards,
                    rewardScreenType,
                    data.Threshold,
                    upgradeType,
                    lvlBoltCount,
                    enchantCount
                ));

        if (!silent)
        {
            if (hasChest)
            {
                RewardAssistant.Instance.RunChestRewardFlow(data.ChestVisualType, data.Rewards, RewardAssistant.RewardMoment.RewardOnScreenShow, true, onClaimed);
            }
            else
            {
                RewardAssistant.Instance.ShowRewardScreen(data.Rewards, RewardAssistant.RewardMoment.RewardOnScreenShow, onClaimed, false);
            }
        }
        else
        {
            // Silent claims grant rewards directly and invoke onClaimed at once, without any
            // screen.
            RewardAssistant.Instance.GrantRewards(data.Rewards, true, true);
            onClaimed.Invoke();
        }

        MarkUpgradeReceived(data.Id);
    }

    #endregion

    #region THRESHOLD_HELPERS

    /// <summary>
    /// Returns -1 when every loaded upgrade is owned or none are loaded.
    /// </summary>
    public int GetCurrentThreshold()
    {
        LevelUpgradeRewardData currData = GetCurrentThresholdData();
        return currData != null ? currData.Threshold : -1;
    }

    /// <summary>
    /// Walks thresholds upward, keeping the largest one below the current threshold, and stops at
    /// the first that doesn't fit. Example: thresholds 5, 10, 20 with current 20 keep 5, then 10,
    /// stop at 20 and return 10; with current -1 the first check fails and 0 is returned.
    /// </summary>
    public int GetPreviousThreshold()
    {
        List<LevelUpgradeRewardData> configUpgrades = GetConfigUpgrades();

        if (configUpgrades == null)
        {
            Log.Error(_logPrefix, "GetConfigUpgrades list in null");
            return default;
        }


        int currThreshold = GetCurrentThreshold();
        int prevThreshold = 0;

        foreach (var up in configUpgrades.OrderBy(upgrade => upgrade.Threshold))
        {
            if (up.Threshold < currThreshold && up.Threshold > prevThreshold)
            {
                prevThreshold = up.Threshold;
            }
            else // if still have reached the last add, or went passed the number we're looking for no need to check more
            {
                break;
            }
        }

        return prevThreshold;
    }

    /// <summary>
    /// First upgrade in threshold order that is not owned, or null when all are owned.
    /// </summary>
    public LevelUpgradeRewardData GetCurrentThresholdData()
    {
        List<LevelUpgradeRewardData> configUpgrades = GetConfigUpgrades();

        if (configUpgrades == null)
        {
            Log.Error(_logPrefix, "GetConfigUpgrades list in null");
            return default;
        }


        return configUpgrades.FirstOrDefault(up => !up.IsOwned);
    }

    /// <summary>
    /// Never below 1 for a non-null list: 0 received gives 1 and 3 received give 4; a null list
    /// returns 0.
    /// </summary>
    public int ReceivedUpgradesForUI
    {
        get
        {
            if (ReceivedUpgrades == null)
            {
                Log.Error(_logPrefix, "ReceivedUpgrades list in null");
                return default;
            }

            if(ReceivedUpgrades.Count < 1)
            {
                return 1;
            }

            // "+1" account for the fake/default receive upgrade
            return ReceivedUpgrades.Count + 1;
        }
    }

    #endregion

    #region UI

    /// <summary>
    /// Claimable when the next unowned upgrade's threshold is at most the number of owned styles;
    /// e.g. threshold 10 with 12 styles is claimable, with 9 it is not.
    /// </summary>
    public bool IsUpgradeClaimable()
    {
        int numStyles = StylesAssistant.Instance.GetNumOwnedStyles();
        var currUpgrade = GetCurrentThresholdData();

        return currUpgrade != null && !currUpgrade.IsOwned && currUpgrade.Threshold <= numStyles;
    }
    #endregion

    #region TUTORIAL

    public bool IsFTUE { get; set; }

    /// <summary>
    /// forceShow only bypasses the seen flag; an upgrade must still be claimable. The flag is saved
    /// before the tutorial starts, so it is not shown again even if the tutorial is interrupted.
    /// </summary>
    [Sirenix.OdinInspector.Button]
    public void TryShowFTUE(bool forceShow = false)
    {
        if (forceShow || !ApiManager.main.IsLevelUpScreenTutorialDisplayed)
        {
            if (IsUpgradeClaimable())
            {
                MarkFTUESeen();

                IsFTUE = true;
                StartCoroutine(DoShowFTUE());
            }
        }
    }

    public void MarkFTUESeen()
    {
        ApiManager.main.IsLevelUpScreenTutorialDisplayed = true;
        ApiManager.main.Save();
    }

    /// <summary>
    /// Reports the tutorial start with the previous level and places the first step's prefab under
    /// the object tagged UITutorial. It refreshes the darkener one frame later, and destroys the
    /// prefab once the upgrades screen dialog is current.
    /// </summary>
    IEnumerator DoShowFTUE()
    {
        AnalyticsAssistant.Instance.RegisterEventMonitor<FtueEventMonitor>(
        FtueEventMonitor.FtueEventArgs.Create(
            "Level Up", CharmKingEventMonitor.EventActionType.Start, null, 1
            , ApiManager.Instance.CurrentLevel - 1
        ));

        TM.Desc tutorial = TM.Instance.ClaudeLevelUpTutorial;
        TM.Step step = tutorial.steps[0];
        var stepVisual = Instantiate(step.prefab, GameObject.FindGameObjectWithTag("UITutorial").transform, false);

        yield return null;
        TutorialHelper.RefreshDarkenerAfterMove(stepVisual);

        yield return new WaitUntil(() => UIAssistant.main.CurrentDialogName == "ClaudeUpgradesScreen");

        Destroy(stepVisual);
    }

    /// <summary>
    /// Resets received ids and the tutorial flag; ApiManager.main.Save always runs, while
    /// TGApi.SaveData runs only when save is true.
    /// </summary>
    [Sirenix.OdinInspector.Button]
    public void ClearReceivedUpgrades(bool save = true)
    {
        ReceivedUpgrades.Clear();
        ApiManager.main.IsLevelUpScreenTutorialDisplayed = false;

        ApiManager.main.Save();
        if (save)
        {
            TGApi.SaveData();
        }
    }

    #endregion
}
