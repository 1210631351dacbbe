/*
 * Builds the main-path layout of regions and levels from the remote config and answers level,
 * region and star questions from it. Start waits until both TGApi and ApiManager report
 * initialized, then parses the config into a region-to-levels map and a level-to-region map. Only
 * after that does it set the end-of-content flag, which depends on the level count. The other
 * methods read those maps together with the player's current level and per-level star counts, and
 * they treat regions as numbered from 1, with each region's levels listed in config order.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections;
using System.Linq;

using SyleRex.TG;

public class MapConfig : MonoService<MapConfig>
{
    /// <summary>
    /// Null until ParseRegions or LevelsCount sets it; once set, LevelsCount returns it without
    /// recounting.
    /// </summary>
    private int? _levelsCountCached;

    /// <summary>
    /// Maps each region number to its level numbers in config order; FirstRegionLevel and
    /// LastRegionLevel read the two ends of these lists.
    /// </summary>
    private Dictionary<int, List<int>> _regions = new Dictionary<int, List<int>>();
    private Dictionary<int, int> _levelToRegionNumber = new Dictionary<int, int>();

    protected override void Awake()
    {
        base.Awake();
    }

    protected IEnumerator Start()
    {
        // Parsing and the end-of-content flag both need the config and the user data, so nothing
        // runs before both APIs are up.
        yield return new WaitUntil(() => TGApi.IsInit == true && ApiManager.IsInit == true );
        ParseRegions();
        SetContextValues();
        PrintDebug();
    }

    private void SetContextValues()
    {
        // Example: with 100 levels, 100 entries in stars give 101 > 100, so the player is at the
        // end of content; 99 entries give 100 > 100, which is false.
        MonoSingleton<ApiManager>.Instance.UserData.Context.AtEndOfContent_Player = MonoSingleton<ApiManager>.Instance.UserData.stars.Count + 1 > LevelsCount();
        TGTraits.GameActivity.AtEndOfContent_Player = MonoSingleton<ApiManager>.Instance.UserData.Context.AtEndOfContent_Player;
    }

    private void PrintDebug()
    {
        Debug.LogFormat("<color=blue> ===================================================== </color>");
        Debug.LogFormat("<color=blue> GetTotalLevelCountConfig: " + MonoService<RegionManager>.Instance.TotalLevelsCount() + "</color>");
        Debug.LogFormat("<color=blue> GetRegionCountConfig: " + RegionsCount() + "</color>");
        Debug.LogFormat("<color=blue> GetTotalLevelCountConfigNew: " + LevelsCount() + "</color>");
        Debug.LogFormat("<color=blue> ===================================================== </color>");
        Debug.LogFormat("<color=blue> ===================================================== </color>");
    }

    private void ParseRegions()
    {
        var corePath = TGConfig.GetNode("levels.core_path");
        if (corePath == null)
        {
            Debug.LogError("Can't get config region with name levels.core_path. No regions and levels are available");
            return;
        }

        var regionNumber = 0;
        var levelNumber = 0;
        var levelPrefix = "level_";

        // Each child of core_path is one region, numbered by the text after the last underscore in
        // its name. A name ending in "_3" is region 3, and nodes without a numeric suffix are
        // logged and skipped.
        foreach (var regionsNode in corePath)
        {
            var configRegionName = "levels.core_path." + regionsNode.Name;
            var regionConfig = TGConfig.GetNode(configRegionName);

            var regionStringNumber = regionsNode.Name.Split('_').LastOrDefault();
            if (regionConfig == null)
            {
                Debug.LogError("Can't get config region with name: " + configRegionName);
                continue;
            }

            if (string.IsNullOrEmpty(regionStringNumber))
            {
                Debug.LogError("Can't parse region number for node: " + configRegionName + " string: " + regionStringNumber);
                continue;
            }

            if (int.TryParse(regionStringNumber, out regionNumber) == false)
            {
                Debug.LogError("Can't parse region number for node: " + configRegionName);
                continue;
            }

            foreach (var levelNode in regionConfig)
            {
                // Only children with the level_ prefix count as levels; for example, "level_27"
                // gives level 27, and other children are ignored.
                if (levelNode.Name.StartsWith(levelPrefix) == false)
                    continue;

                var levelStringNumber = levelNode.Name.Split('_').LastOrDefault();
                if (string.IsNullOrEmpty(levelStringNumber))
                {
                    Debug.LogError("Can't parse level number for node: " + levelStringNumber);
                    continue;
                }

                if (int.TryParse(levelStringNumber, out levelNumber) == false)
                {
                    Debug.LogError("Can't parse level number for node: " + levelStringNumber + " number: " + levelNumber);
                    continue;
                }

                if (_regions.ContainsKey(regionNumber) == false || _regions[regionNumber] == null)
                {
                    _regions[regionNumber] = new List<int>();
                }

                _regions[regionNumber].Add(levelNumber);
                // A level number seen twice is listed twice and mapped to the region parsed last.
                _levelToRegionNumber[levelNumber] = regionNumber;
            }

            if (_levelsCountCached.HasValue == false)
            {
                _levelsCountCached = 0;
            }

            // The cached count adds every level_ child of the region, including ones skipped above
            // for an unparsable number.
            _levelsCountCached += regionConfig.Count(levelNode => levelNode.Name.StartsWith(levelPrefix));
        }
    }

    public int RegionsCount()
    {
        return _regions != null ? _regions.Count : 0;
    }

    /// <summary>
    /// If ParseRegions has not set the cache, the first call counts all level entries across
    /// regions and keeps that value for later calls.
    /// </summary>
    public int LevelsCount()
    {
        if (_levelsCountCached.HasValue)
        {
            return _levelsCountCached.Value;
        }

        _levelsCountCached = 0;

        foreach (var pair in _regions)
        {
            _levelsCountCached += pair.Value.Count;
        }

        return _levelsCountCached.Value;
    }

    public int GetRegionNumberForLevel(int levelId)
    {
        if (_levelToRegionNumber.ContainsKey(levelId) == false)
        {
            Debug.LogError("Can't find region for level id: " + levelId);
            // Returns 0 for an unknown level, which GetTotalStarCountForRegion rejects as a region
            // id.
            return 0;
        }

        return _levelToRegionNumber[levelId];
    }

    public int FirstRegionLevel(int regionId)
    {
        if (_regions.ContainsKey(regionId) == false)
        {
            Debug.LogError("Missing regionsId: " + regionId + " in _regions collection ");
            return 0;
        }

        // The first level in config order, or 0 for a region with an empty list.
        return _regions[regionId].FirstOrDefault();
    }

    public int LastRegionLevel(int regionId)
    {
        if (_regions.ContainsKey(regionId) == false)
        {
            Debug.LogError("Missing regionsId: " + regionId + " in _regions collection ");
            return 0;
        }

        return _regions[regionId].LastOrDefault();
    }

    public int GetTotalStarCountForRegion(int regionId)
    {
        if (regionId == 0)
        {
            Log.Error("bad region ID, expected 1 and above, id==0");
            return 0;
        }

        // Sums stars for every level id from the first to the last listed level inclusive; for
        // example, a region with levels 11 to 20 adds ten star counts.
        int minLevel = FirstRegionLevel(regionId);
        int maxLevel = LastRegionLevel(regionId);
        int result = 0;

        for (int levelToCount = minLevel; levelToCount <= maxLevel; levelToCount++)
        {
            result += UserData.GetStarCount(levelToCount);
        }

        return result;
    }

    public int GetStarsTotalOnMainPath()
    {
        // Three stars per level, so 100 levels give 300.
        return LevelsCount() * 3;
    }

    // Calculates how many levels are left on the main path based on the current level
    public int GetLevelsLeftOnTheMainPath()
    {
        // Before the APIs are ready, falls back to the value stored in user data, or to 0 when
        // there is none.
        if (!TGApi.IsInit || !MonoSingleton<ApiManager>.HasInstance())
        {
            if(MonoSingleton<ApiManager>.HasInstance() && MonoSingleton<ApiManager>.Instance.UserData != null)
                return MonoSingleton<ApiManager>.Instance.UserData.LevelsLeftOnMainPath;
            else
                return 0;
        }
        // Levels before the current one count as played. With 100 levels and current level 42, 41
        // are played and 59 are left.
        var levelsPlayed = MonoSingleton<ApiManager>.Instance.CurrentLevel == 0 ? 0 : MonoSingleton<ApiManager>.Instance.CurrentLevel - 1;
        return LevelsCount() - levelsPlayed;
    }

    public bool IsRegionUnlocked(int regionId)
    {
        // A region missing from the map gives first level 0, so it counts as unlocked for any
        // current level of 0 or above.
        return MonoSingleton<ApiManager>.Instance.CurrentLevel >= FirstRegionLevel(regionId);
    }

    public int GetStarsCollectedOnMainPath()
    {
        var starsCollected = 0;

        // Only region numbers 1 through RegionsCount() are summed.
        for (int i = 1; i <= RegionsCount(); i++)
        {
            starsCollected += GetTotalStarCountForRegion(i);
        }

        return starsCollected;
    }

    public int GetStarsLeftOnMainPath()
    {
        int starsOnAllRegions = GetStarsTotalOnMainPath();
        int starsCollected = GetStarsCollectedOnMainPath();

        if (starsOnAllRegions < starsCollected)
        {
            Debug.LogError(" starsOnAllRegions (" + starsOnAllRegions + ") < starsCollected (" + starsCollected + ")");
        }

        // The difference is returned even when the error above was logged, so the result can be
        // negative.
        return starsOnAllRegions - starsCollected;
    }

    public bool IsLevelInRegion(int regionId, int levelId)
    {
        int firstLevelInRegion = FirstRegionLevel(regionId);
        int lastLevelInRegion = LastRegionLevel(regionId);

        return levelId >= firstLevelInRegion && levelId <= lastLevelInRegion;
    }

    public int FirstUncompletedRegion()
    {
        int regionsCount = RegionsCount();
        // If every region is completed, the last region number is returned; with no regions the
        // result is 0.
        int result = regionsCount;

        for (int region = 1; region <= regionsCount; region++)
        {
            if (IsRegionCompleted(region) == false)
            {
                result = region;
                break;
            }
        }

        return result;
    }

    public bool IsRegionCompleted(int regionId)
    {
        // Example: a region whose last level is 20 is completed once the current level is 21.
        int lastLevel = LastRegionLevel(regionId);
        //check if current level is bigger then last level in region
        return MonoSingleton<ApiManager>.Instance.CurrentLevel > lastLevel;
    }
}
