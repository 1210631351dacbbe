/*
 * Loads the league list from a per-platform asset bundle named in remote config, keeps it sorted
 * by Id in a static list, and tracks the player's league id stored in ApiManager's user data.
 * Config is parsed once ApiManager is initialised and again on each config update message. When a
 * tournament finishes, the player's final rank is checked against promotion and demotion
 * thresholds; a change moves the stored id one league up or down, records +1 or -1 on that event's
 * progress, and saves locally. Reading CurrentLeagueId first snaps an id missing from the list to
 * the nearest listed id.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using SyleRex.TG;
using UnityEngine;
using AssetBundles;
using SharedCore;

public class LeaguesAssistant : MonoService<LeaguesAssistant> {

    /// <summary>
    /// Both accessors go through ApiManager user data; the setter also copies the id into TGTraits
    /// and then runs CheckLeagueId.
    /// </summary>
    public static int CurrentLeagueId {
        get {
            CheckLeagueId();
            return ApiManager.Instance.UserData.CurrentLeagueId;
        }
        private set {
            ApiManager.Instance.UserData.CurrentLeagueId = value;
            TGTraits.GameActivity.TournamentLeagueStatus_Player = value;
            CheckLeagueId();
        }
    }

    private const string featureRootPath = "features.leagues";
    private const string featureBundlePath = "features.leagues.asset_bundle";
    private const string assetBundleBinaryNode = "data";
    private const string assetBundleLeagueData = "TournamentLeagueData";

    private const string logPrefix = "[Leagues] ";

    /// <summary>
    /// Static and shared; once loaded it is the asset's own list, sorted by Id, and its order
    /// defines next and previous leagues.
    /// </summary>
    private static List<LeagueData.LeagueInfo> leagues = new List<LeagueData.LeagueInfo>();

    public struct LeagueChangeResult {
        public LeagueData.LeagueInfo Next;
        public LeagueData.LeagueInfo Previous;
    }

    public struct ThresholdResult {
        public bool Valid;
        public int PromoteEndRank;
        public int DemoteStartRank;
    }

    private void Awake() {
        base.Awake();

        AddListeners();

        StartCoroutine(WaitParseConfig());
    }

    private void OnDestroy() {
        RemoveListeners();
    }

    private void AddListeners() {
        Messenger.AddListener("ApiManager.OnConfigUpdated", ParseConfig);
        Messenger.AddListener<TournamentBaseEvent.LeagueResultInfo>("T_PRE_FINISHED", OnTournamentFinished);
    }

    private void RemoveListeners() {
        Messenger.RemoveListener("ApiManager.OnConfigUpdated", ParseConfig);
        Messenger.RemoveListener<TournamentBaseEvent.LeagueResultInfo>("T_PRE_FINISHED", OnTournamentFinished);
    }

    private IEnumerator WaitParseConfig() {
        // Polls once per frame until ApiManager.IsInit is true, then parses once.
        while (!ApiManager.IsInit) {
            yield return null;
        }

        ParseConfig();
    }

    public static bool AppConfigDataExists() {
        TGConfigNode areaConfig;
        TGConfig.TryGetNode(featureRootPath, out areaConfig);
        return areaConfig != null;
    }

    private void ParseConfig() {
        string platformName = AssetBundles.Utility.GetPlatformName().ToLower();
        TGConfigNode assetBundleNode;

        // The node path appends the lowercased platform name to the bundle path, so each platform
        // needs its own config entry.
        if (TGConfig.TryGetNode(featureBundlePath + "." + platformName, out assetBundleNode)) {
            ContentAssistant.main.LoadAndDownloadAssetBundleFromTg(assetBundleNode, assetBundleBinaryNode, bundle => {
                var dataObject = ContentAssistant.main
                    .LoadResource<LeagueData>(bundle.name, assetBundleLeagueData, () => {
                        LogError("Could not load leagues data from " + bundle.name);
                    });

                LoadLeagues(dataObject);
            }, () => {
                LogError("Could not load leagues bundle");
            });
        } else {
            LogError("Leagues is missing its asset bundle for " + platformName);
        }
    }

    private void LoadLeagues(LeagueData data) {
        if (data != null) {
            leagues = data.LeagueInfoCollection;
            // Sorting in place puts leagues in ascending Id, which GetNextLeague and
            // GetPreviousLeague use to find neighbours.
            leagues.Sort((a, b) => a.Id.CompareTo(b.Id));
        } else {
            LogError("League info is null");
        }
    }

    private void OnTournamentFinished(TournamentBaseEvent.LeagueResultInfo result) {
        if (result == null) {
            return;
        }

        var change = 0;
        var changed = CheckLeagueChange(result);
        // Promotion is checked first; change ends as 1, -1 or 0 and is stored on the event's
        // progress entry.
        if (changed.Next != null) {
            CurrentLeagueId = changed.Next.Id;
            change = 1;
        } else if (changed.Previous != null) {
            CurrentLeagueId = changed.Previous.Id;
            change = -1;
        }

        var progress = ApiManager.Instance.UserData.leaderboardEventProgress;
        if (progress.ContainsKey(result.EventId)) {
            progress[result.EventId].LeagueChange = change;
        } else {
            LogError("leaderboardEventProgress is missing event ID: " + result.EventId);
        }

        ApiManager.Instance.SaveLocal(true);
    }

    public ThresholdResult CalculateLeagueThresholdsWithLeagueId(int leagueId, int NumParticipants, int PromoteThreshold, int DemoteThreshold, int ParticipantDemoteOffset = 0) {

        // A threshold is zeroed when there is no league to move to: no promotion zone in the top
        // league, no demotion zone in the bottom one.
        var p = GetNextLeague(leagueId) == null ? 0 : PromoteThreshold;
        var d = GetPreviousLeague(leagueId) == null ? 0 : DemoteThreshold;

        return CalculateLeagueThresholds(NumParticipants, p, d, ParticipantDemoteOffset);
    }

    public static ThresholdResult CalculateLeagueThresholds(int NumParticipants, int PromoteThreshold, int DemoteThreshold, int ParticipantDemoteOffset = 0) {
        ThresholdResult result = new ThresholdResult();

        // The bottom DemoteThreshold ranks demote, e.g. 10 participants and threshold 2 start
        // demotion at rank 9; PromoteEndRank is the last promoted rank.
        result.DemoteStartRank = NumParticipants - DemoteThreshold + 1;
        result.PromoteEndRank = PromoteThreshold;

        // Overlapping zones both shrink by the overlap: 4 participants, promote 3 and demote 3
        // give 3 and 2, overlap 2, so rank 1 promotes and rank 4 demotes.
        if (result.PromoteEndRank >= result.DemoteStartRank) {
            int threshold = result.PromoteEndRank - result.DemoteStartRank + 1;
            result.PromoteEndRank -= threshold;
            result.DemoteStartRank += threshold;
        }

        if (result.PromoteEndRank < 0) {
            result.PromoteEndRank = 0;
        }

        // With a positive offset, demotion is dropped unless there are at least DemoteThreshold +
        // offset participants, e.g. demote 3 and offset 5 need 8.
        var aboveDemoteOffset = ParticipantDemoteOffset > 0 && NumParticipants < DemoteThreshold + ParticipantDemoteOffset;
        if (aboveDemoteOffset || result.DemoteStartRank > NumParticipants || result.DemoteStartRank < 0) {
            result.DemoteStartRank = 0;
        }

        // 0 marks a zone as absent; the result is valid while at least one zone remains.
        result.Valid = result.PromoteEndRank > 0 || result.DemoteStartRank > 0;

        return result;
    }

    public LeagueChangeResult CheckLeagueChange(TournamentBaseEvent.LeagueResultInfo result) {
        return CheckLeagueChange(CurrentLeagueId, result);
    }

    public LeagueChangeResult CheckLeagueChange(int leagueId, TournamentBaseEvent.LeagueResultInfo result) {

        LeagueChangeResult change = new LeagueChangeResult();

        var thresholds = CalculateLeagueThresholds(result.NumParticipants, result.PromoteThreshold, result.DemoteThreshold, result.ParticipantDemoteOffset);

        if (thresholds.Valid) {
            // Promotion is tested first; Next or Previous stays null when the player is already in
            // the top or bottom league.
            if (result.CurrentRank <= thresholds.PromoteEndRank) {
                change.Next = GetNextLeague(leagueId);
            } else if (thresholds.DemoteStartRank > 0 && result.CurrentRank >= thresholds.DemoteStartRank) {
                change.Previous = GetPreviousLeague(leagueId);
            }
        }

        return change;
    }

    private static void CheckLeagueId() {
        if (leagues.Count < 1) {
            return;
        }

        // If user has invalid league ID, set them to nearest valid ID
        var currentId = ApiManager.Instance.UserData.CurrentLeagueId;
        var currentIndex = leagues.FindIndex(l => l.Id == currentId);
        if (currentIndex >= 0) {
            return;
        }

        // Ties go to the later, higher Id because Aggregate keeps y unless x is strictly closer;
        // e.g. ids 2 and 4 with 3 stored pick 4, and ids 1, 2, 5 with 4 stored pick 5.
        var closestId = leagues.Aggregate((x, y) => Mathf.Abs(x.Id - currentId) < Mathf.Abs(y.Id - currentId) ? x : y).Id;

        ApiManager.Instance.UserData.CurrentLeagueId = closestId;
        TGTraits.GameActivity.TournamentLeagueStatus_Player = closestId;
    }

    public LeagueData.LeagueInfo GetLeagueInfo(int id) {
        // Returns null when no league has that id.
        return leagues.Find(l => l.Id == id);
    }

    public LeagueData.LeagueInfo GetCurrentLeagueInfo() {
        return leagues.Find(l => l.Id == CurrentLeagueId);
    }

    public List<LeagueData.LeagueInfo> GetAllLeagueInfo() {
        return leagues;
    }

    public LeagueData.LeagueInfo GetNextLeague() {
        return GetNextLeague(CurrentLeagueId);
    }

    public LeagueData.LeagueInfo GetPreviousLeague() {
        return GetPreviousLeague(CurrentLeagueId);
    }

    /// <summary>
    /// Neighbours come from list position, so they depend on the Id sort in LoadLeagues; the top
    /// league gets null.
    /// </summary>
    public LeagueData.LeagueInfo GetNextLeague(int fromId) {
        var index = leagues.FindIndex(l => l.Id == fromId) + 1;
        return index >= 0 && index < leagues.Count ? leagues[index] : null;
    }

    public LeagueData.LeagueInfo GetPreviousLeague(int fromId) {
        // The bottom league gets null, as does an id not in the list.
        var index = leagues.FindIndex(l => l.Id == fromId) - 1;
        return index >= 0 && index < leagues.Count ? leagues[index] : null;
    }

    public static void MergeLeagueData(int remoteLeague) {
        // Takes the higher of the local and remote ids; the setter then snaps it to a listed id if
        // needed.
        CurrentLeagueId = Mathf.Max(CurrentLeagueId, remoteLeague);
    }

    /// <summary>
    /// This method is named Log, so the global Log class needs global:: here.
    /// </summary>
    private static void Log(string msg) {
        msg = logPrefix + msg;
        global::Log.Message(msg);
    }

    private static void LogError(string msg) {
        msg = logPrefix + msg;
        global::Log.Error(msg);
    }
}
