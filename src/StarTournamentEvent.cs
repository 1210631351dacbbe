/*
 * Runs a star tournament: stars earned on main-map levels are added to the saved progress score
 * and pushed to a server leaderboard, and an instant star-multiplier buff submits its extra points
 * through the same path. The nested wrapper owns the typed leaderboard and converts its users into
 * a generic user-data shape. The leaderboard is created only once entry is allowed, and whether it
 * exists is exactly what IsEnrolled reports. A static pending-stars flag, shared by all instances,
 * lets one level's stars be submitted and gates buff display until Unschedule clears it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using I2.Loc;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SyleRex.TG;
using SyleRex.TG.Core.Model;
using SyleRex.TG.Core.Model.Responses.Clerk;
using SyleRex.TG.Mediator.Leaderboards;
using SharedCore;
using UnityEngine;
using Core = SyleRex.TG.Core;

public class StarTournamentEvent : TournamentBaseEvent, IBuffable, IPostLevelFlowClient
{
    #region Leaderboard types

    /// <summary>
    /// Holds the event's typed leaderboard and re-exposes it, converting each user's typed data
    /// into a JObject so callers see one generic user-data type.
    /// </summary>
    public class StarTournamentLeaderboardWrapper
    {
        public class UserData
        {
            public string Name;
            public string Avatar;
        }

        private TGStarTournamentLeaderboard leaderboard;

        public StarTournamentLeaderboardWrapper(TGBaseGameEvent gameEvent)
        {
            // The id may be null; the leaderboard field may then also be null, which
            // HaveUnsubmitedResult and GetCachedScores tolerate but the other members do not.
            leaderboard = gameEvent.Leaderboard<TGStarTournamentLeaderboard>(gameEvent.LeaderboardId?.ToString());
        }

        public bool HaveUnsubmitedResult => leaderboard != null && leaderboard.HaveUnsubmitedResult;

        /// <summary>
        /// Never returns null: with no leaderboard or no cached scores the result is an empty
        /// response with no key user and null Others.
        /// </summary>
        public TGLeaderboardUsersResponse<UserData> GetCachedScores()
        {
            return ConvertResponse(leaderboard?.GetCachedScores());
        }

        public void SetName(string meFirstName)
        {
            leaderboard.SetName(meFirstName);
        }

        public void SetAvatar(string meProfilePhoto)
        {
            leaderboard.SetAvatar(meProfilePhoto);
        }

        public void UpdateScore(int score)
        {
            leaderboard.UpdateScore(score);
        }

        public SyleRex.TG.Mediator.Leaderboard.LeaderboardCapacity GetCapacity()
        {
            return leaderboard.Capacity;
        }

        public string CurrentSegment()
        {
            return leaderboard.CurrentSegment;
        }

        public void GetScores(Action<TGLeaderboardUsersResponse<UserData>> action, Action<Exception> onFail)
        {
            // The success callback is wrapped so callers receive the converted response rather
            // than the typed one.
            leaderboard.GetScores(result => action(ConvertResponse(result)), onFail);
        }

        private static TGLeaderboardUsersResponse<UserData> ConvertResponse(
            TGLeaderboardUsersResponse<TGStarTournamentLeaderboard.UserData> result)
        {
            // An empty response is returned for null input; Others stays null unless the source
            // list exists, so callers must null-check it.
            var response = new TGLeaderboardUsersResponse<UserData>();
            if (result != null)
            {
                if (result.KeyUser != null)
                {
                    response.KeyUser = ConvertUser(result.KeyUser);
                }

                if (result.Others != null)
                {
                    response.Others = new List<TGLeaderboardUserData<UserData>>();
                    foreach (var userData in result.Others)
                    {
                        response.Others.Add(ConvertUser(userData));
                    }
                }
            }

            return response;
        }

        private static TGLeaderboardUserData<UserData> ConvertUser(TGLeaderboardUserData<TGStarTournamentLeaderboard.UserData> user)
        {
            // Copies the ranking fields one by one; the typed user data is serialized with
            // JObject.FromObject into the generic payload.
            return new TGLeaderboardUserData<UserData>(new LeaderboardUserData
            {
                Chunk = user.Chunk,
                IdentityId = user.IdentityId,
                Rank = user.Rank,
                CreatedAt = user.UpdatedAt,
                Score = user.Score,
                UserData = JObject.FromObject(user.UserData)
            });
        }
    }

    #endregion

    /// <summary>
    /// Minimum saved score needed to mark entry when EnrollLevelPass is set; see CanMarkEntered.
    /// </summary>
    private int _targetsForEnrolling = 1;
    private StarTournamentLeaderboardWrapper leaderboard;

    public StarTournamentEvent(TGBaseGameEvent gameEvent) : base(gameEvent)
    {
        // Without an enrollment level requirement, or once the player has entered, the leaderboard
        // is built immediately so IsEnrolled is true from the start.
        if (!EnrollLevelPass || DidEnterTournament())
        {
            InitLeaderboard();
        }
        
        if (IsActive)
        {
            ResendScoreIfNeeded();
        }

        // Remembered so HasPendingMapProgressionAnnouncements can detect an enrollment that
        // happens after construction.
        wasEnrolled = IsEnrolled();
    }

    public RewardType InstantBuffTypeName => RewardType.stars_multiplier_instant;

    private InstantBuffHandler _handler;

    public bool IsEligibleForBuff()
    {
        return IsCurrentEvent();
    }

    public BuffHandlerBase InstantBuffHandler => _handler ?? (_handler = new InstantBuffHandler(this));

    private int _lastPointsDelta;
    private int _starsEarned;
    /// <summary>
    /// Static, so a pending level result is shared by every instance of this event type.
    /// </summary>
    private static bool _hasPendingStars;
    protected bool _preUnlockAnnouncementShown;
    protected bool _preEnrollAnnouncementShown;

    private void OnInstantBuffApplied(BuffDataResponse response)
    {
        if (!IsCurrentEvent())
            return;
        
        InstantBuffHandler.OnBuffApplied(response, (float targetsDelta) =>
        {
            // Buff deltas are rounded up, so 2.3 becomes 3 points; the rounded value is also kept
            // for GetExtraPointsEarned.
            var scores = Mathf.CeilToInt(targetsDelta);
            SubmitAddedScores(scores);
            _lastPointsDelta = scores;
        });
    }

    public bool CanDisplayBuff(RewardType buff)
    {
        if (buff == InstantBuffTypeName)
            return IsEnrolled() && CanMarkEntered() && _hasPendingStars;

        return false;
    }

    public bool TryGetBuffIconName(RewardType buff, out string name)
    {
        if (buff == InstantBuffTypeName)
        {
            name = buff.ToString();
            return true;
        }
        name = null;
        return false;
    }

    public bool TryGetBuffIconPrefab(RewardType buff, out GameObject prefab)
    {
        prefab = null;
        return false;
    }

    public bool TryGetOriginalBuffableValue(RewardType buff, out float value, float defaultValue = 0)
    {
        if (buff == InstantBuffTypeName)
        {
            // The unbuffed base is the raw star count from the last level, as stored by
            // GrantStars.
            value = _starsEarned;
            return true;
        }
        
        value = defaultValue;
        return false;
    }

    public bool TryGetFinalBuffableValue(RewardType buff, out float value, float defaultValue = 0)
    {
        return InstantBuffHandler.TryGetFinalBuffableValue(buff, out value, defaultValue);
    }

    private void InitLeaderboard()
    {
        // Both conditions must hold to skip; if either is false the leaderboard is created.
        if (CantEnterTournament() && CanMarkEntered())
            return;
        
        if (leaderboard == null)
        {
            // Assigned before OnFbUpdated because that method does nothing while the leaderboard
            // is null.
            leaderboard = new StarTournamentLeaderboardWrapper(GameEvent);
            OnFbUpdated();
        }
    }

    private void ResendScoreIfNeeded()
    {
        if (leaderboard != null)
        {
            var scores = leaderboard.GetCachedScores();
            // Resubmits only when nothing is already queued and the server's cached score differs
            // from the saved one; cached 12 with saved 15 sends 15.
            if (!leaderboard.HaveUnsubmitedResult && scores != null && scores.KeyUser != null &&
                scores.KeyUser.Score != eventSaveData.Score)
            {
                UpdateScore(eventSaveData.Score);
            }
        }
    }
    
    protected override void AddAllListeners()
    {
        base.AddAllListeners();
        // Each subscription here has a matching removal in RemoveAllListeners; keep them paired to
        // avoid duplicate handlers.
        CharmKing.OnStarsGainedPostCurrentLevelIncrement += GrantStars;
        InstantBuffHandler.AddListener(InstantBuffTypeName, OnInstantBuffApplied);

        Messenger.AddListener(SessionAssistantEvents.OnLevelStarted, ResetBuffs);
    }

    protected override void RemoveAllListeners()
    {
        base.RemoveAllListeners();
        CharmKing.OnStarsGainedPostCurrentLevelIncrement -= GrantStars;
        InstantBuffHandler.RemoveListener(InstantBuffTypeName, OnInstantBuffApplied);

        Messenger.RemoveListener(SessionAssistantEvents.OnLevelStarted, ResetBuffs);
    }

    protected override void BroadcastNewRank(LimitedTimeEventAssistant.EventType et)
    {
        if (et != GetEventType()) return;
        
        // Rank is broadcast only after a fresh fetch succeeds; failures are silently ignored.
        UpdateLeaderboardData(im =>
        {
            BroadcastCurrentRank(GetEventType());
        }, e => { });
    }

    private void ResetBuffs()
    {
        // Runs on every level start so multipliers from the previous level do not inflate the next
        // one.
        InstantBuffHandler.ResetBuffableValues(InstantBuffTypeName);
    }

    protected override bool LevelIsPartOfEvent(LevelProfile level)
    {
        // Decided by the current progression type; the level argument is not consulted.
        return Level.CurrentProgressionType == ProgressionType.MainMap;
    }

    protected override IEnumerator PerEventShowRecapDialog(Action onCancelled)
    {
        // A shared reference cell lets both popup callbacks end the wait; the coroutine then polls
        // once per frame.
        ReferenceValue<bool> waitUntilCompleted = new ReferenceValue<bool>(true);
        StarTournamentRecapPopup.ShowEventAnnouncement(this,
            () =>
            {
                Debug.Log("Reward!");
                waitUntilCompleted.Value = false;
            },
            () =>
            {
                onCancelled();
                waitUntilCompleted.Value = false;
            }
        );
        
        while (waitUntilCompleted.Value)
            yield return null;
    }

    protected override void OnFbUpdated()
    {
        if (MonoService<FacebookAssistant>.Instance.Me != null && leaderboard != null)
        {
            if (!string.IsNullOrEmpty(MonoService<FacebookAssistant>.Instance.Me.FirstName))
            {
                leaderboard.SetName(MonoService<FacebookAssistant>.Instance.Me.FirstName);
            }

            if (!string.IsNullOrEmpty(MonoService<FacebookAssistant>.Instance.Me.ProfilePhoto))
            {
                leaderboard.SetAvatar(MonoService<FacebookAssistant>.Instance.Me.ProfilePhoto);
            }
        }
    }

    protected override void OnUserDataMerge()
    {
        // Players who never entered skip both the base merge handling and the leaderboard refresh.
        if (!DidEnterTournament()) return;
        
        base.OnUserDataMerge();
        InitLeaderboard();
        UpdateLeaderboardData(im =>
        {
            BroadcastCurrentRank(GetEventType());
        }, e => { });
    }

    /// <summary>
    /// Activated buffs plus the base pass, so two buffs give 3.
    /// </summary>
    private int multipliedTimes => InstantBuffHandler.NumberOfActivatedBuffs(InstantBuffTypeName) + 1;
    public int StarsEarnedFinal
    {
        get
        {
            // When the handler has no final value, the raw stars earned are used as the default,
            // then rounded up.
            InstantBuffHandler.TryGetFinalBuffableValue(InstantBuffTypeName, out float scores, _starsEarned);
            return Mathf.CeilToInt(scores);
        }
    }
    
    private void GrantStars(int earned, bool isMainPath)
    {
        if (!IsCurrentEvent())
            return;

        if (!IsEventProgressApplies())
            return;

        // Stored before the checks below, so the displayed base value tracks the latest level even
        // when nothing is submitted.
        _starsEarned = earned;
        if (IsActive &&
            LevelProfile.Main != null && Level.CurrentProgressionType == ProgressionType.MainMap &&
            _starsEarned > 0 && isMainPath && !_hasPendingStars)
        {
            // Set before submitting so a second grant is ignored until Unschedule resets the flag.
            _hasPendingStars = true;
            InitLeaderboard();
            Messenger.AddListener(SessionAssistantEvents.OnGoToMainMap, OnGrantStarsForLevelCompletion);
            // The raw star count is submitted here; multiplier bonuses arrive separately through
            // OnInstantBuffApplied.
            SubmitAddedScores(earned);
        }
    }

    private void SubmitAddedScores(int scores)
    {
        // Sends whatever IncrementProgressScore returns as the leaderboard score, not the added
        // amount.
        var progressScore = IncrementProgressScore(scores);
        UpdateScore(progressScore);
    }

    void OnGrantStarsForLevelCompletion()
    {
        Messenger.RemoveListener(SessionAssistantEvents.OnGoToMainMap, OnGrantStarsForLevelCompletion);
    }

    public override void UpdateScore(int score)
    {
        // Calls the wrapper directly; GrantStars creates the leaderboard just before submitting.
        leaderboard.UpdateScore(score);
    }

    public override int? CurrentRank
    {
        get
        {
            // Prefers the rank from the leaderboard's cached key user and falls back to the base
            // rank otherwise.
            if (leaderboard != null)
            {
                var result = leaderboard.GetCachedScores();
                if (result != null && result.KeyUser != null)
                {
                    return result.KeyUser.Rank;
                }
            }

            return base.CurrentRank;
        }
    }

    public override bool IsEligible()
    {
        if (CantEnterTournament())
            return false;
        return base.IsEligible();
    }

    protected override void MarkEnteredState()
    {
        if (CanMarkEntered())
            base.MarkEnteredState();
    }

    public override bool CanMarkEntered()
    {
        // && binds tighter than ||: with EnrollLevelPass set, saved data must exist with a score
        // of at least 1, so a score of 0 blocks entry.
        var requiredScoreForEnroll = !EnrollLevelPass || eventSaveData != null && eventSaveData.Score >= _targetsForEnrolling; 
        return requiredScoreForEnroll && base.CanMarkEntered();
    }

    public override bool IsEnrolled()
    {
        // Enrollment is defined solely by the leaderboard having been created.
        return leaderboard != null;
    }

    public override bool RequiresRegionNode => true;

    public void UpdateLeaderboardData(Action<TGLeaderboardUsersResponse<StarTournamentLeaderboardWrapper.UserData>> onSuccess, Action<Exception> onFail)
    {
        // Fails synchronously rather than waiting on a request that cannot be made.
        if (leaderboard == null)
        {
            onFail(new Exception("Leaderboard is null"));
            return;
        }

        leaderboard.GetScores(result =>
        {
            if (result.KeyUser != null)
            {
                // The stored rank is refreshed before the caller's callback runs, so it sees the
                // new value.
                OnRankUpdated(result.KeyUser.Rank);
            }
            onSuccess(result);
        }, onFail);
    }

    protected override int? DataPointType()
    {
        return 1;
    }

    protected override int? GetBasePointsEarned()
    {
        return StarsEarnedFinal;
    }

    protected override int? GetExtraPointsEarned()
    {
        return _lastPointsDelta > 0 ? (int?)_lastPointsDelta : null;
    }

    public override void ResetExtraPointsEarned()
    {
        _lastPointsDelta = 0;
    }

    public override int GetNumParticipants()
    {
        // GetCachedScores never returns null, but Others may, giving 0.
        return leaderboard?.GetCachedScores().Others?.Count ?? 0;
    }

    public override string CurrentSegment()
    {
        if (leaderboard == null)
        {
            Debug.Log("[Tournaments] StarTournamentEvent Leaderboard segment is empty");
            return null;
        }
        
        return leaderboard.CurrentSegment();
    }

    protected override bool ShowMapProgressionAnnouncement => true;
    public override bool HasPendingMapProgressionAnnouncements()
    {
        // Each announcement is reported at most once per instance because its flag is set as soon
        // as it is found, so calling this method consumes it.
        if (!CheckIsActiveBaseConditionsForDisplay())
        {
            return false;
        }
        
        var pendingUnlockAnnounceOrEnrollConclusion = false;
        var pendingEnroolAnnouncement = false;
        
        if (!IsEnrolled())
        {
            // The unlock announcement applies only while the player is not enrolled yet.
            var isUnlocked = MonoService<ChallengeEventAssistant>.Instance.IsUnlocked(this);
            if (isUnlocked && !_preUnlockAnnouncementShown)
            {
                _preUnlockAnnouncementShown = true;
                pendingUnlockAnnounceOrEnrollConclusion = true;
            }
        }

        // True only for an enrollment that occurred after this instance was constructed.
        pendingEnroolAnnouncement = IsEnrolled() && !wasEnrolled && !_preEnrollAnnouncementShown;
        if (pendingEnroolAnnouncement)
        {
            _preEnrollAnnouncementShown = true;
        }

        CustomLog($"HasPendingMapProgressionAnnouncements: isPendingUnlockAnnouncement {pendingUnlockAnnounceOrEnrollConclusion} "+
                  $"isPendingEnrollAnnouncement {pendingEnroolAnnouncement}");
        return pendingUnlockAnnounceOrEnrollConclusion || pendingEnroolAnnouncement;
    }

    public bool IsScheduled()
    {
        return _hasPendingStars;
    }
    /// <summary>
    /// Clears the static flag so the next level's stars can be submitted again.
    /// </summary>
    public void Unschedule()
    {
        _hasPendingStars = false;
    }

    public int GetPointsAmount()
    {
        return _starsEarned;
    }

    public int GetRepeatsAmount()
    {
        return multipliedTimes;
    }
    
    private void CustomLog(string message)
    {
        Log.Message($"[StarTournamentEvent] {message}");
    }
}
