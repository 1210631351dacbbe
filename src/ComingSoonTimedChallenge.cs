/*
 * Placeholder timed challenge shown while a finished challenge waits to return. It is always
 * closed, can never be activated, and returns zero or empty lists for progress, goals and rewards.
 */
using System;
using System.Collections.Generic;
using ChallengeSystem;

public class ComingSoonTimedChallenge : TimedChallenge {
    private readonly DateTime _activationTimeUtc;

    public ComingSoonTimedChallenge(ChallengeParsedData challengeData, DateTime activationTimeUtc, Func<Challenge, int, IEnumerable<RewardData>> claimChallengeRewardDelegate) :
        base(challengeData, claimChallengeRewardDelegate, string.Empty) {
        _activationTimeUtc = activationTimeUtc;
    }

    public override bool CanBeActivated => false;
    /// <summary>
    /// The countdown ends at the cached activation time plus the parsed duration; e.g. activation
    /// at 12:00 with 3600 seconds counts down until 13:00, after which DurationRemaining turns
    /// negative.
    /// </summary>
    public override  bool IsCountingDown => DateTime.UtcNow <= _activationTimeUtc.AddSeconds(ParsedDurationInSeconds);
    public override  TimeSpan DurationRemaining => _activationTimeUtc.AddSeconds(ParsedDurationInSeconds) - DateTime.UtcNow;
    public override  bool HasBeenViewed { get => true; set { } }
    public override  int CurrentPotentialProgress => 0;
    public override  bool IsClosed => true;
    public override  bool GetCompleteStatus() => false;
    public override  List<int> GetGoals() => new List<int>();

    /// <summary>
    /// Active only while counting down, which lets the provider drop the placeholder once the
    /// countdown ends.
    /// </summary>
    public override  bool IsActive => IsCountingDown;
    public override  bool Activate(ChallengeUserDataController.CachedChallengeData cachedChallengeData) { return false; }
    public override  void Deactivate() { }
    public override  int GetProgress() { return 0; }
    public override  List<ChallengeProgressType> GetGoalTypes() { return new List<ChallengeProgressType>(); }
    public override  List<bool> GetRewardUnlockedStatuses() { return new List<bool>(); }
    public override  List<bool> GetRewardClaimedStatuses() { return new List<bool>(); }
}
