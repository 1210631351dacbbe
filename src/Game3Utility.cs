/*
 * Static helpers for level, boost and tutorial state, kept on the ApiManager singleton and read
 * against unlock levels from JALDATIX.Config. Boost tutorial flags are read and written through
 * one switch per direction, and the per-level updaters and the post-sync reset both go through the
 * setter. Two static sets of unlock levels are filled lazily on the first IsLevelHasIGB or
 * IsLevelHasPGB call and reused after that. The class also turns prize box reward strings into
 * numeric codes through GetBoostApiActionId, and computes chip centers, collection counts and
 * sorting layers for display.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Sirenix.OdinInspector;
using Facebook.Unity;

public class Game3Utility
{
    public static readonly int MAIN_GAME_LEVEL_LIMIT = 10000;

    /// <summary>
    /// Returns 0 and logs an error when ApiManager has no instance or UserData is null, so a caller
    /// cannot tell that case from a real score of 0.
    /// </summary>
    public static int GetScoreForLevel(int levelId)
    {
        if (MonoSingleton<ApiManager>.HasInstance() && MonoSingleton<ApiManager>.Instance.UserData != null)
        {
            return MonoSingleton<ApiManager>.Instance.UserData.GetLevelScore(levelId);
        }

        Debug.LogError("Game3Utility ApiManager.HasInstance() doesn't have an instance or ApiManager.Instance.UserData is null");
        return 0;
    }

    /// <summary>
    /// Maps each listed boost type to its own flag on ApiManager, and any other type reads as
    /// false. Unlike GetScoreForLevel, this does not check that ApiManager has an instance.
    /// </summary>
    public static bool GetIsBoostTutorialDisplayed(Boost.Type boostType)
    {
        switch (boostType)
        {
            case Boost.Type.IGBArrow:
                return MonoSingleton<ApiManager>.Instance.IsArrowTutorialDisplayed;

            case Boost.Type.IGBCharmBomb:
                return MonoSingleton<ApiManager>.Instance.IsCharmBombTutorialDisplayed;

            case Boost.Type.IGBSuperCharmStar:
                return MonoSingleton<ApiManager>.Instance.IsSuperCharmStarTutorialDisplayed;

            case Boost.Type.IGBSuperVolley:
                return MonoSingleton<ApiManager>.Instance.IsSuperVolleyTutorialDisplayed;

            case Boost.Type.PGB3Moves:
                return MonoSingleton<ApiManager>.Instance.Is3MovesTutorialDisplayed;

            case Boost.Type.PGBArrowVolley:
                return MonoSingleton<ApiManager>.Instance.IsArrowVolleyTutorialDisplayed;

            case Boost.Type.PGBMagicWand:
                return MonoSingleton<ApiManager>.Instance.IsMagicWandTutorialDisplayed;
        }

        return false;
    }

    /// <summary>
    /// Boost types not listed change no flag but still trigger a save when DoSave is true. Passing
    /// false lets a caller set several flags and save once.
    /// </summary>
    public static void SetIsBoostTutorialDisplayed(Boost.Type boostType, bool value, bool DoSave= true)
    {
        switch (boostType)
        {
            case Boost.Type.IGBArrow:
                MonoSingleton<ApiManager>.Instance.IsArrowTutorialDisplayed = value;
                break;

            case Boost.Type.IGBCharmBomb:
                MonoSingleton<ApiManager>.Instance.IsCharmBombTutorialDisplayed = value;
                break;

            case Boost.Type.IGBSuperCharmStar:
                MonoSingleton<ApiManager>.Instance.IsSuperCharmStarTutorialDisplayed = value;
                break;

            case Boost.Type.IGBSuperVolley:
                MonoSingleton<ApiManager>.Instance.IsSuperVolleyTutorialDisplayed = value;
                break;

            case Boost.Type.PGB3Moves:
                MonoSingleton<ApiManager>.Instance.Is3MovesTutorialDisplayed = value;
                break;

            case Boost.Type.PGBArrowVolley:
                MonoSingleton<ApiManager>.Instance.IsArrowVolleyTutorialDisplayed = value;
                break;

            case Boost.Type.PGBMagicWand:
                MonoSingleton<ApiManager>.Instance.IsMagicWandTutorialDisplayed = value;
                break;
        }

        if (DoSave)
        {
            MonoSingleton<ApiManager>.Instance.SaveLocal(true, 0f);
        }
    }

    /// <summary>
    /// For every PGB whose configured unlock level equals levelId, marks its tutorial as shown. TM
    /// is told to remove displayed tutorials on every call, whether or not any level matched.
    /// </summary>
    public static void UpdatePGBTutorialDisplayedState(int levelId)
    {
        // set it as real displayed on tutorial level
        foreach (Boost.Type type in Boost.availablePGBs)
        {
            int unlockLevel = MonoSingleton<JALDATIX.Config>.Instance.GetBoostUnlockLevel(type);
            if (levelId == unlockLevel)
            {

                // Reading the flag first skips the setter, and so the SaveLocal call, when the
                // flag is already true.
                bool isTutorialDisplayed = GetIsBoostTutorialDisplayed(type);
                if (!isTutorialDisplayed)
                {
                    SetIsBoostTutorialDisplayed(type, true);
                }
            }
        }

        MonoSingleton<TM>.Instance.RemoveDisplayedTutorials();
    }

    /// <summary>
    /// Same flow as UpdatePGBTutorialDisplayedState, but over the IGB list.
    /// </summary>
    public static void UpdateIGBTutorialDisplayedState(int levelId)
    {
        // set it as real displayed on tutorial level
        foreach (Boost.Type type in Boost.availableIGBs)
        {
            int unlockLevel = MonoSingleton<JALDATIX.Config>.Instance.GetBoostUnlockLevel(type);
            if (levelId == unlockLevel)
            {
                bool isTutorialDisplayed = GetIsBoostTutorialDisplayed(type);
                if (!isTutorialDisplayed)
                {
                    SetIsBoostTutorialDisplayed(type, true);
                }
            }
        }

        MonoSingleton<TM>.Instance.RemoveDisplayedTutorials();
    }

    /// <summary>
    /// Set only after both sets are filled. Nothing in this class resets it, so the sets keep the
    /// unlock levels read on the first query.
    /// </summary>
    static bool _isLevelTutorialsCached = false;
    /// <summary>
    /// Sets collapse duplicates, so two IGBs that both unlock at level 20 give a single entry of
    /// 20.
    /// </summary>
    public static HashSet<int> _levelsWithIGBTutorials = new HashSet<int>();
    public static HashSet<int> _levelsWithPGBTutorials = new HashSet<int>();

    /// <summary>
    /// Requires the Config singleton, because it reads the unlock level of every available IGB and
    /// PGB.
    /// </summary>
    private static void CacheLevelTutorials()
    {
        foreach (Boost.Type type in Boost.availableIGBs)
        {
            int unlockLevel = MonoSingleton<JALDATIX.Config>.Instance.GetBoostUnlockLevel(type);
            _levelsWithIGBTutorials.Add(unlockLevel);
        }

        foreach (Boost.Type type in Boost.availablePGBs)
        {
            int unlockLevel = MonoSingleton<JALDATIX.Config>.Instance.GetBoostUnlockLevel(type);
            _levelsWithPGBTutorials.Add(unlockLevel);
        }

        _isLevelTutorialsCached = true;
    }

    public static bool IsLevelHasIGB(int levelId)
    {
        // Lazy fill: the first query of either kind builds both sets.
        if (!_isLevelTutorialsCached)
        {
            CacheLevelTutorials();
        }

        if (_levelsWithIGBTutorials.Contains(levelId))
        {
            return true;
        }

        return false;
    }

    public static bool IsLevelHasPGB(int levelId)
    {
        if (!_isLevelTutorialsCached)
        {
            CacheLevelTutorials();
        }

        if (_levelsWithPGBTutorials.Contains(levelId))
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Returns false for every input, whatever levelId and isGamePassed are.
    /// </summary>
    public static bool CheckSMSShareDialogue(int levelId, bool isGamePassed)
    {
        return false;
    }

    /// <summary>
    /// Returns false for every input, whatever levelId and isGamePassed are.
    /// </summary>
    public static bool CheckNotificationPermissionDialogue(int levelId, bool isGamePassed)
    {       
        return false;
    }

    /// <summary>
    /// Api boost actions code:
    /// * review PGB/IGB unlock;
    /// * review PGB/IGB usage
    /// </summary>
    /// <param name="boostId"></param>
    /// <returns></returns>
    public static int GetBoostApiActionId(string boostId)
    {
        // Keys use the "boost_" prefix for in-game boosts and "pgb_" for pre-game boosts. An
        // unknown id returns 0. For example, "pgb_magic_wand" gives 2.
        switch (boostId)
        {
            case "boost_arrow":
                return 1;
            case "boost_charm_bomb":
                return 6;
            case "boost_super_charm_star":
                return 5;
            case "boost_super_volley":
                return 7;
            case "pgb_3moves":
                return 3;
            case "pgb_magic_wand":
                return 2;
            case "pgb_arrow_volley":
                return 4;
        }

        return 0;
    }

    /// <summary>
    /// The flag is set only once the player is strictly past tutorialLevel. For example, with
    /// tutorialLevel 5 and CurrentLevel 6, a false flag becomes true and a save follows. With
    /// CurrentLevel 5 nothing changes.
    /// </summary>
    public static void ValidateBeyondTutorialLevel(int tutorialLevel, ref bool tutorialFlag)
    {
        if (MonoSingleton<ApiManager>.Instance.CurrentLevel > tutorialLevel && !tutorialFlag)
        {
            tutorialFlag = true;
            MonoSingleton<ApiManager>.Instance.SaveLocal(false, 0f);
        }
    }

    /// <summary>
    /// Quests open from the configured unlock level on.
    /// </summary>
    public static bool IsQuestSystemUnlocked()
    {
        // A current level equal to the unlock level already counts as unlocked.
        return MonoSingleton<ApiManager>.Instance.CurrentLevel >= MonoSingleton<JALDATIX.Config>.Instance.questSystemUnlockLevel;
    }

    public static bool GetIsQuestTutorialDisplayed()
    {
        return MonoSingleton<ApiManager>.Instance.UserData.is_quest_tutorial_displayed;
    }

    public static void SetIsQuestTutorialDisplayed(bool value)
    {
        MonoSingleton<ApiManager>.Instance.UserData.is_quest_tutorial_displayed = value;
        // Unlike the boost setters, this saves through Save rather than SaveLocal.
        MonoSingleton<ApiManager>.Instance.Save();
    }

    public static bool GetIsCherryTreeTutorialDisplayed()
    {
        return MonoSingleton<ApiManager>.Instance.IsCherryTreeTutorialDisplayed;
    }

    public static void SetIsCherryTreeTutorialDisplayed(bool value)
    {
        MonoSingleton<ApiManager>.Instance.IsCherryTreeTutorialDisplayed = value;
        MonoSingleton<ApiManager>.Instance.Save();
    }

    public static PrizeBox.EventData GetPrizeBoxEventData(PrizeBox.Type type, List<string> rewards)
    {
        PrizeBox.EventData eventData = new PrizeBox.EventData();
        // cherryChange always takes the configured price of this box type, whatever the rewards
        // are.
        eventData.cherryChange = MonoSingleton<JALDATIX.Config>.Instance.GetPrizeBoxData(type).price;

        // Each recognized string sets one field, and a later string of the same kind overwrites an
        // earlier one. For example, ["igb_arrow", "igb_charm_bomb"] leaves igbRewardCode at 6.
        // "life" gives 1 life and "lives" gives 2. Unknown strings are ignored.
        foreach (string reward in rewards)
        {
            switch (reward)
            {
                case "life":
                    eventData.livesChange = 1;
                    break;

                case "lives":
                    eventData.livesChange = 2;
                    break;

                // pgb_3moves 
                // pgb_magic_wand 
                // igb_arrow
                // igb_charm_bomb 
                // igb_super_charm_star 
                // igb_super_volley	
                // 3_gold
                // 5_gold
                case "pgb_magic_wand":
                    // The reward string is used as the lookup key here, so this branch yields code
                    // 2.
                    eventData.pgbRewardCode = GetBoostApiActionId("pgb_magic_wand");
                    break;

                case "pgb_arrow_volley":
                    eventData.pgbRewardCode = GetBoostApiActionId("pgb_arrow_volley");
                    break;

                case "pgb_3moves":
                    eventData.pgbRewardCode = GetBoostApiActionId("pgb_3moves");
                    break;

                case "igb_arrow":
                    // Reward strings use the "igb_" prefix, but GetBoostApiActionId expects
                    // "boost_". Passing "igb_arrow" straight through would return 0, so the key is
                    // translated to "boost_arrow" and yields 1.
                    eventData.igbRewardCode = GetBoostApiActionId("boost_arrow");
                    break;

                case "igb_charm_bomb":
                    eventData.igbRewardCode = GetBoostApiActionId("boost_charm_bomb");
                    break;

                case "igb_super_volley":
                    eventData.igbRewardCode = GetBoostApiActionId("boost_super_volley");
                    break;

                case "igb_super_charm_star":
                    eventData.igbRewardCode = GetBoostApiActionId("boost_super_charm_star");
                    break;

                case "3_gold":
                    eventData.currencyChange = 3;
                    break;

                case "5_gold":
                    eventData.currencyChange = 5;
                    break;
            }
        }

        // Random maps to 1 and Fancy to 2. Any other box type leaves prizeBoxType at the EventData
        // default.
        if (type == PrizeBox.Type.Random)
        {
            eventData.prizeBoxType = 1;
        }
        else if (type == PrizeBox.Type.Fancy)
        {
            eventData.prizeBoxType = 2;
        }
        return eventData;
    }

    public static void ResolveItemBalancesPostSync(int levelBeforeSync)
    {
        // Example with a cutoff of 20: levels 15 before and 25 after reset everything. Levels 21
        // before and 25 after do nothing, since the player was already past the cutoff. Levels 15
        // before and 18 after do nothing, since the cutoff was not reached. Levels 20 before and
        // 20 after do nothing, since the player did not advance.
        int currentLevel = MonoSingleton<ApiManager>.Instance.CurrentLevel;

        // check if user has advanced in levels past the cutoff, while being under it before sync
        if (levelBeforeSync <= MonoSingleton<JALDATIX.Config>.Instance.cutoffBoostTutorialLevel
            && currentLevel > levelBeforeSync
            && currentLevel >= MonoSingleton<JALDATIX.Config>.Instance.cutoffBoostTutorialLevel)
        {
            // Zero boosts
            foreach (Boost.Type type in Boost.availableIGBs)
            {
                // Each setter call also saves, because DoSave defaults to true, and one more save
                // follows at the end.
                Game3Utility.SetIsBoostTutorialDisplayed(type, true);
                // Item quantities are keyed by the ID string from Boost.GetID, not by the enum
                // value.
                MonoSingleton<ApiManager>.Instance.SetItemQuantity(Boost.GetID(type), 0);
            }

            foreach (Boost.Type type in Boost.availablePGBs)
            {
                Game3Utility.SetIsBoostTutorialDisplayed(type, true);
                MonoSingleton<ApiManager>.Instance.SetItemQuantity(Boost.GetID(type), 0);
            }

            // Zero Cherries
            MonoSingleton<ApiManager>.Instance.CherryBalance = 0;
            // Marking the cherry tree tutorial as shown goes together with clearing the cherry
            // balance.
            MonoSingleton<ApiManager>.Instance.IsCherryTreeTutorialDisplayed = true;

            // Save!
            MonoSingleton<ApiManager>.Instance.SaveLocal(true, 0f);
        }
    }

    public static void CheckTutorialsAfterFBProgressOnOtherDevice(int levelIdBeforeProgress)
    {
        // Unlike ResolveItemBalancesPostSync, this uses a strict less-than on the old level and
        // makes no save. With a cutoff of 20, levels 19 before and 20 after set both flags.
        int currentLevel = MonoSingleton<ApiManager>.Instance.CurrentLevel;
        int cutoffLevel = MonoSingleton<JALDATIX.Config>.Instance.cutoffBoostTutorialLevel;
        // if we're gaining access to IGB/PBG/CherryTree by loading from other device
        if (levelIdBeforeProgress < cutoffLevel && currentLevel >= cutoffLevel)
        {
            MonoSingleton<ApiManager>.Instance.IsCherryTreeTutorialDisplayed = true;
            MonoSingleton<ApiManager>.Instance.UserData.isChallengeTutorialSeen = true;
        }
    }
    public static int GetTotalStarCountForSeasonalEvent()
    {
        int result = 0;

        // Event-local levels run from 1 up to GetLevelCount inclusive, and each one is mapped to
        // its global id before stars are read. GetLevelCount is called again on every pass.
        for (int level = 1; level <= MonoSingleton<SEM>.Instance.GetLevelCount(); ++level)
        {
            result += UserData.GetStarCount(MonoSingleton<SEM>.Instance.GetGlobalLevelId(level));
        }

        return result;
    }

    /// <summary>
    /// Null or destroyed chips are skipped through Unity's bool conversion. The result is the mean
    /// position of the rest, so chips at (0,0,0) and (2,4,0) give (1,2,0). An empty list gives
    /// Vector3.zero.
    /// </summary>
    public static Vector3 CalculateCenterOfChips(List<Chip> chips)
    {
        Vector3 center = Vector3.zero;
        int count = 0;
        foreach (Chip chip in chips)
        {
            if (chip)
            {
                center += chip.transform.position;
                count++;
            }
        }
        return count > 0 ? center / count : center;
    }

    /// <summary>
    /// Counts only direct chips not touched by goo, and leaves out the current bracelet charm type,
    /// which CalculateCollectionCountOfCharmBraceletForDisplay counts instead. The chip c itself is
    /// dereferenced without a null check.
    /// </summary>
    public static int CalculateCollectionCountOfChipsForDisplay(List<Chip> chips)
    {
        int result = 0;

        foreach (Chip c in chips)
        {
            var collectableChip = c.collectableChip;
            if (collectableChip && !collectableChip.isIndirectType
                            && !collectableChip.isGooEffected
                            && collectableChip.type != SessionAssistant.CurrentBraceletCharmType)
            {
                result += collectableChip.GetCollectionValue();
            }
        }

        return result;
    }

    public static int CalculateCollectionCountOfCharmBraceletForDisplay(List<Chip> chips)
    {
        // With no bracelet charm in play there is nothing to count.
        if (SessionAssistant.CurrentBraceletCharmType == CollectionType.NONE)
        {
            return 0;
        }

        int result = 0;

        foreach (Chip c in chips)
        {
            var collectableChip = c.collectableChip;
            if (collectableChip && !collectableChip.isIndirectType
                            && !collectableChip.isGooEffected
                            && collectableChip.type == SessionAssistant.CurrentBraceletCharmType)
            {
                {
                    // Each matching chip adds at least 1, so collection values of 0 and 3 give 1 +
                    // 3 = 4.
                    result += Mathf.Max(collectableChip.GetCollectionValue(), 1);
                }
            }
        }

        return result;
    }

    public static void ConvertSortingLayersRecursive(GameObject go, Dictionary<string, string> layerMap)
    {
        // Passing true includes inactive children, and the root object's own renderers are
        // included as well. Renderers whose layer is not a key in layerMap are left unchanged.
        Renderer[] renderers = go.GetComponentsInChildren<Renderer>(true);
        foreach (Renderer renderer in renderers)
        {
            if (!layerMap.ContainsKey(renderer.sortingLayerName)) continue;
            renderer.sortingLayerName = layerMap[renderer.sortingLayerName];
        }
    }

    public static void SetSortingLayerRecursive(GameObject go,string sortingLayer,int sortingOrder)
    {
        // Only SpriteRenderers on active objects are changed, because the parameterless call
        // excludes inactive children.
        SpriteRenderer[] renderers = go.GetComponentsInChildren<SpriteRenderer>();
        foreach (SpriteRenderer renderer in renderers)
        {
            renderer.sortingLayerName = sortingLayer;
            renderer.sortingOrder = sortingOrder;
        }
    }
}
